using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Wellezo.Core.CustomCoroutines;
using Wellezo.Payments.IAP;


public class zmeco : MonoBehaviour
{
	// Static pointer to ourselves for easy access
	public static zmeco instance = null;

	// To reference the non-static iap object
	private IInAppPurchase 				InAppPurchases = null;
	
	// Reference to the global coroutine manager
	private Coroutines 					coroutines = null;

	// For checking if the Meco object successfully initialized
	public static bool 					MecoInitDone { get; private set; }

	// *********************************************************************
	// * Event Handling
	// *********************************************************************

	// This is fired when Meco IAP has completed its init
	public static event Action
		readyEvent;

	// These are fired when we successfully receive the
	// available item list
	public static event Action<ReadOnlyCollection<PurchasableItem>>
		queryInventorySucceededEvent;

	// This is fired if we fail to receive the store item list
	public static event Action<string>
		queryInventoryFailedEvent;

	// These are called when a purchase is complete....they are
	// passed the transaction that was used for the purchase
	//
	public static event Action<Transaction>
		purchaseSucceededEvent;

	public static event Action<Transaction>
		purchaseCanceledEvent;

	public static event Action<Transaction>
		purchaseFailedEvent;

	public static event Action<Transaction>
		purchaseWarningEvent;

	public static event Action<Transaction>
		purchasePendingApprovalEvent;

	// *********************************************************************
	// * Public Things
	// *********************************************************************
	public static ReadOnlyCollection<PurchasableItem> PurchasableItems
	{ 
		// Returns null rather than an empty list until init succeeds, so callers must null-check
		// before iterating.
		get { return ( instance != null && MecoInitDone == true ) ? instance.InAppPurchases.PurchasableItems : null; } 
	}

	// *********************************************************************
	// * Start Up
	// *********************************************************************

	//Some Unity Components are only avaibale during runtime via the Awake and Start functions
	void Start()
	{
		coroutines = zpackages.Coroutines;

		// Without an IAP package no handlers are attached and InAppPurchases stays null, so
		// readyEvent never fires.
		if ( zpackages.IAPPackage == null )
		{
			return;
		}

		InAppPurchases = zpackages.IAPPackage.InAppPurchase;

		// Handlers are attached in Start, before HandleServicesAvailable can begin Initialize, so
		// the ready result is not missed.
		InAppPurchases.OnReady += HandleOnReady;

		InAppPurchases.OnGetProducts += this.ReceivedStoreProducts;

		InAppPurchases.OnPurchaseCompleted += this.OnPurchaseCompleted;
		InAppPurchases.OnPurchaseFailed += OnPurchaseFailed;
		InAppPurchases.OnPurchaseCancelled += OnPurchaseCancelled;
		InAppPurchases.OnPurchaseWarning += OnPurchaseWarning;
		InAppPurchases.OnPurchasePendingApproval += OnPurchasePendingApproval;
	}

	// Event - called via ZENII's server services availability event
	public static void HandleServicesAvailable( object sender, EventArgs args )
	{
		// Assumes Awake and Start have already run on the instance; if instance is null or
		// IAPPackage was null in Start, this throws because InAppPurchases was never set.
		instance.coroutines.Begin( instance.InAppPurchases.Initialize() );						
	}
	
	//Some Unity Components are only avaibale during runtime via the Awake and Start functions
	void Awake()
	{
		// First instance wins; a later copy keeps running but the statics keep pointing at the
		// first one.
		if ( instance == null )
		{
			instance = this;
		}
	}

	// *********************************************************************
	// * Pause Handling
	// *********************************************************************

	// If the app is paused or resumed, pass it on to the IAP system.
	void OnApplicationPause( bool bPause )
	{
		// Pause and resume are only forwarded after a successful init; before that they are
		// dropped.
		if (MecoInitDone == true && InAppPurchases != null)
		{
			if (bPause)
			{
				coroutines.Begin( InAppPurchases.OnPause() );
			}
			else
			{
				coroutines.Begin( InAppPurchases.OnResume() );
			}

		}
	}

	// *********************************************************************
	// * Purchasing
	// *********************************************************************

	public static void StartPurchase( PurchasableItem oItem )
	{
		// Calls before init succeeds are silently ignored; no failure event is raised.
		if ( instance == null || MecoInitDone != true )
		{
			return;
		}
		
		instance.coroutines.Begin( instance.InAppPurchases.Purchase( oItem ) );	
	}

	void HandleOnReady(object sender, OnReadyEventArgs e)
	{				
		if ( e.Status == InAppPurchaseStatus.Success ) 
		{
			MecoInitDone = true;
			
			if ( readyEvent != null )
			{
				readyEvent();
			}			
		}
		else 
		{
			// Failed init never sets MecoInitDone, so purchases, queries and pause forwarding stay
			// blocked; a retry is scheduled every 60 seconds until a Success status arrives.
			coroutines.Begin( InitializeWithDelay( 60 ) );
		}
	}		

	// Manual way to finish a transaction given via purchaseSucceededEvent
	public static void FinishPurchase( Transaction oTransaction )
	{
		if ( instance == null || MecoInitDone != true )
		{
			return;
		}
		
		// Only needed when the succeeded transaction is to be closed by the game.
		instance.InAppPurchases.FinishTransaction( oTransaction );
	}

	// This returns if billing services are available
	public static bool IsBillingSupported()
	{
		// Unlike the other entry points, this does not wait for MecoInitDone; it only needs the
		// package to be present.
		return ( instance == null || instance.InAppPurchases == null ) ? false : instance.InAppPurchases.IsBillingSupported();
	}

	// Distribute the news
	private void OnPurchaseCompleted( object sender, TransactionEventArgs e )
	{
		Transaction oTransaction = e.Transaction;

		if ( purchaseSucceededEvent != null )
		{
			purchaseSucceededEvent( oTransaction );
		}
	}

	private void OnPurchaseFailed( object sender, TransactionEventArgs e )
	{
		Transaction oTransaction = e.Transaction;

		if ( purchaseFailedEvent != null )
		{
			purchaseFailedEvent( oTransaction );
		}
	}

	private void OnPurchaseCancelled( object sender, TransactionEventArgs e )
	{
		Transaction oTransaction = e.Transaction;
		
		if ( purchaseCanceledEvent != null )
		{
			purchaseCanceledEvent( oTransaction );
		}
	}

	private void OnPurchaseWarning( object sender, TransactionEventArgs e )
	{
		Transaction oTransaction = e.Transaction;

		if ( purchaseWarningEvent != null )
		{
			purchaseWarningEvent( oTransaction );
		}
	}

	private void OnPurchasePendingApproval( object sender, TransactionEventArgs e )
	{
		Transaction oTransaction = e.Transaction;
		
		if ( purchasePendingApprovalEvent != null )
		{
			purchasePendingApprovalEvent( oTransaction );
		}
	}

	
	// *********************************************************************
	// * Querying Inventory
	// *********************************************************************

	public static void QueryInventory()
	{
		if ( instance == null || MecoInitDone != true )
		{
			return;
		}

		instance.coroutines.Begin( instance.InAppPurchases.GetProducts() );
	}

	// Aaaand, we try to re-start Meco after a delay.  This is here just to not spam
	// the crap out of the platform store
	private IEnumerator InitializeWithDelay(int delay)
	{
		// The wait comes first so a failing store is not hit again immediately; each failure
		// schedules another delayed attempt through HandleOnReady.
		yield return new WaitForSeconds(delay);  		
		yield return InAppPurchases.Initialize();			
	}
	
	// We are called with a product list, so, I guess the account is set up right?
	private void ReceivedStoreProducts(object sender, GetProductsEventArgs e)
	{	
		if ( e.Status == InAppPurchaseStatus.Success ) 
		{
			if ( queryInventorySucceededEvent != null )
			{
				queryInventorySucceededEvent( e.PurchasableItems );
			}
		}
		else
		{
			// The failure event carries only the status name, not a detailed message.
			string sError = e.Status.ToString();

			if ( queryInventoryFailedEvent != null )
			{
				queryInventoryFailedEvent( sError );
			}
		}
	}
}
