// Stand-in for the services SDK's in-app purchases (Wellezo.Payments.IAP) and the device store behind them. The
// store answers not ready, without billing, and leaves each purchase unpaid; only a test's own call sets it otherwise.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Wellezo.Core.CustomCoroutines;
using Wellezo.Core.Net;
using Wellezo.Dravalin.Services.Auth;
using Wellezo.Dravalin.Services.Common;
using Wellezo.Dravalin.Services.Track;

namespace Wellezo.Payments.IAP
{
    public enum InAppPurchaseStatus { Success, BillingUnavailable }

    public enum TransactionStatus { Failed, Completed, Cancelled, Warning, PendingApproval }

    public class PurchasableItem
    {
        public PurchasableItem(string productId) { ProductId = productId; }

        public string ProductId { get; private set; }
    }

    public class Transaction
    {
        public Transaction(PurchasableItem item, TransactionStatus status)
        {
            Item = item;
            Status = status;
        }

        public PurchasableItem Item { get; private set; }
        public TransactionStatus Status { get; private set; }
    }

    public class OnReadyEventArgs : EventArgs
    {
        public OnReadyEventArgs(InAppPurchaseStatus status) { Status = status; }

        public InAppPurchaseStatus Status { get; private set; }
    }

    public class GetProductsEventArgs : EventArgs
    {
        public GetProductsEventArgs(InAppPurchaseStatus status, ReadOnlyCollection<PurchasableItem> items)
        {
            Status = status;
            PurchasableItems = items;
        }

        public InAppPurchaseStatus Status { get; private set; }
        public ReadOnlyCollection<PurchasableItem> PurchasableItems { get; private set; }
    }

    public class TransactionEventArgs : EventArgs
    {
        public TransactionEventArgs(Transaction transaction) { Transaction = transaction; }

        public Transaction Transaction { get; private set; }
    }

    public interface IInAppPurchase
    {
        ReadOnlyCollection<PurchasableItem> PurchasableItems { get; }
        event EventHandler<OnReadyEventArgs> OnReady;
        event EventHandler<GetProductsEventArgs> OnGetProducts;
        event EventHandler<TransactionEventArgs> OnPurchaseCompleted;
        event EventHandler<TransactionEventArgs> OnPurchaseFailed;
        event EventHandler<TransactionEventArgs> OnPurchaseCancelled;
        event EventHandler<TransactionEventArgs> OnPurchaseWarning;
        event EventHandler<TransactionEventArgs> OnPurchasePendingApproval;
        IEnumerator Initialize();
        IEnumerator OnPause();
        IEnumerator OnResume();
        IEnumerator Purchase(PurchasableItem item);
        IEnumerator GetProducts();
        void FinishTransaction(Transaction transaction);
        bool IsBillingSupported();
    }

    public class InAppPurchaseSettings
    {
        public string GameCode { get; set; }
        public string WellezoAppId { get; set; }
        public string CallbackGameObjectName { get; set; }
        public string ClientSharedKey { get; set; }
        public string GooglePublicKey { get; set; }
        public string Locale { get; set; }
        public string Currency { get; set; }
        public string GameVersion { get; set; }
    }

    // The device store: each call answers on the next frame.
    public class InAppPurchase : IInAppPurchase
    {
        private static readonly ReadOnlyCollection<PurchasableItem> s_None = new List<PurchasableItem>().AsReadOnly();

        // What the store answers: set only by a test's own call.
        public InAppPurchaseStatus StoreStatus = InAppPurchaseStatus.BillingUnavailable;
        public bool BillingSupported;
        public TransactionStatus PurchaseOutcome = TransactionStatus.Failed;
        public readonly List<PurchasableItem> Catalog = new List<PurchasableItem>();

        // What the store was told.
        public readonly List<Transaction> Finished = new List<Transaction>();
        public bool Paused { get; private set; }

        public ReadOnlyCollection<PurchasableItem> PurchasableItems { get; private set; } = s_None;
        public event EventHandler<OnReadyEventArgs> OnReady;
        public event EventHandler<GetProductsEventArgs> OnGetProducts;
        public event EventHandler<TransactionEventArgs> OnPurchaseCompleted;
        public event EventHandler<TransactionEventArgs> OnPurchaseFailed;
        public event EventHandler<TransactionEventArgs> OnPurchaseCancelled;
        public event EventHandler<TransactionEventArgs> OnPurchaseWarning;
        public event EventHandler<TransactionEventArgs> OnPurchasePendingApproval;

        public IEnumerator Initialize()
        {
            yield return null;
            OnReady?.Invoke(this, new OnReadyEventArgs(StoreStatus));
        }

        public IEnumerator GetProducts()
        {
            yield return null;
            bool ready = StoreStatus == InAppPurchaseStatus.Success;
            PurchasableItems = ready ? Catalog.AsReadOnly() : s_None;
            OnGetProducts?.Invoke(this, new GetProductsEventArgs(StoreStatus, PurchasableItems));
        }

        // Paid only when the store is ready, sells the product and a test has set the outcome.
        public IEnumerator Purchase(PurchasableItem item)
        {
            yield return null;
            bool sold = StoreStatus == InAppPurchaseStatus.Success && Catalog.Exists(p => p.ProductId == item.ProductId);
            var transaction = new Transaction(item, sold ? PurchaseOutcome : TransactionStatus.Failed);
            EventHandler<TransactionEventArgs>[] handlers = { OnPurchaseFailed, OnPurchaseCompleted, OnPurchaseCancelled, OnPurchaseWarning, OnPurchasePendingApproval };
            handlers[(int)transaction.Status]?.Invoke(this, new TransactionEventArgs(transaction));
        }

        public void FinishTransaction(Transaction transaction) { Finished.Add(transaction); }

        public IEnumerator OnPause()
        {
            Paused = true;
            yield break;
        }

        public IEnumerator OnResume()
        {
            Paused = false;
            yield break;
        }

        public bool IsBillingSupported() { return BillingSupported; }
    }

    public class InAppPurchasePackage
    {
        public InAppPurchasePackage(INetPackage net, IServicesCommonPackage servicesCommon, ITrackPackage track, CoroutinesPackage coroutines,
            ServicesSettings servicesSettings, InAppPurchaseSettings settings, IDeviceInfoDetector deviceInfoDetector)
        {
            Wellezo.Dravalin.Dependencies.Require("IAP", net, servicesCommon, track, coroutines, servicesSettings, settings, deviceInfoDetector);
            InAppPurchase = new InAppPurchase();
        }

        public IInAppPurchase InAppPurchase { get; private set; }
    }
}
