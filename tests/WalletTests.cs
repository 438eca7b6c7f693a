/*
 * Tests the coin wallet modifiers, bundled gifts, the golden heart view and the
 * store-not-connected popup against a user whose data sits in a temporary folder. Each modifier's
 * Modify changes a record wrapped in ParseUserData along with the user's coin buckets or gift
 * lists, and Revert must restore both exactly. The checks compare the saved bucket and gift
 * strings from before with those after a revert. Engine-driven tests step EngineLoop so that
 * components can run their updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Wellezo.Payments.IAP;
using Xunit;
using BundledGift = IAPManager.zIAPProduct.BundledGift;

/// <summary>Each test keeps the player's data in its own persistent data folder.</summary>
public class WalletTests : EngineTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own fresh folder.
    /// </summary>
    readonly string m_Data = Directory.CreateTempSubdirectory("wallet").FullName;
    readonly zCurrentUser m_User = zCurrentUser.instance;

    public WalletTests()
    {
        // The path is set before LoadBundledGifts so the gift lists load from the empty folder,
        // not from another test's data.
        Application.persistentDataPath = m_Data;
        IAPBundledGiftSystem.LoadBundledGifts();
    }

    public override void Dispose()
    {
        // The finally block still clears the path and deletes the folder if base.Dispose throws.
        try { base.Dispose(); }
        finally
        {
            Application.persistentDataPath = null;
            Directory.Delete(m_Data, true);
        }
    }

    double Bucket(string key)
    {
        // Numbers are decoded as doubles, which is why the bucket checks compare against values
        // such as 40.0.
        var buckets = (Hashtable)ZMiniJSON.Decode(m_User.GetCoinBucketsAsString(), ZMiniJSON.EJSONNumberDecoding.eDecodeAsDouble);
        return buckets.ExtractValue<Hashtable, double>(key);
    }

    /// <summary>
    /// An unset key reads as the empty string.
    /// </summary>
    string Gifts(string key) { return m_User.getString(key, "", UserDataStore.Local); }

    [Fact]
    public void EarnFromGrindFillsTheGrindBucketForAPositiveAmountAndRevertRestoresAll()
    {
        var record = new Hashtable { { "Coins", 10 } };
        var pud = new ParseUserData(record);
        m_User.EarnCoins(5, "IAP:10");
        string before = m_User.GetCoinBucketsAsString();

        var earn = new CParseWalletModifierEarnFromGrind(40);
        Assert.True(earn.Modify(pud));
        // 10 stored coins plus 40 earned gives 50; grind coins cost nothing, so no cents are
        // counted, and the IAP:10 bucket keeps its 5.
        Assert.Equal((50, 40.0, 5.0, 0), ((int)record["Coins"], Bucket("Grind:0"), Bucket("IAP:10"), earn.m_nTotalPurchaseCents));
        earn.Revert(pud);
        Assert.Equal((10, before), ((int)record["Coins"], m_User.GetCoinBucketsAsString()));

        // The record is reused after the revert, so 10 - 4 leaves 6, and a negative amount leaves
        // the buckets unchanged.
        Assert.True(new CParseWalletModifierEarnFromGrind(-4).Modify(pud));
        Assert.Equal((6, before), ((int)record["Coins"], m_User.GetCoinBucketsAsString()));
    }

    [Fact]
    public void EarnFromIAPFillsABucketPerProductCountsCentsQueuesGiftsAndRevertRestoresAll()
    {
        var record = new Hashtable();
        var pud = new ParseUserData(record);
        // A gift is queued first so that the revert must keep this earlier entry, not just empty
        // the list.
        IAPBundledGiftSystem.QueueBundledGift(new BundledGift("Swaps", 3), false);
        string gifts = Gifts("IAPBundledGifts"), buckets = m_User.GetCoinBucketsAsString();
        var heart = new BundledGift(zFriendFlixUser.GOLDEN_HEART_GIFT, 24);
        var products = new List<IAPManager.zIAPProduct> {
            new IAPManager.zIAPProduct(1000, 300, new List<BundledGift> { heart }),
            new IAPManager.zIAPProduct(499, 50, null) };

        var earn = new CParseWalletModifierEarnFromIAP(350, products);
        Assert.True(earn.Modify(pud));
        // Each product gets a bucket keyed by cents per coin to two places: 1000/300 gives 3.33
        // and 499/50 gives 9.98; cents add up to 1000 + 499 = 1499.
        Assert.Equal((350, 1499, 300.0, 50.0), ((int)record["Coins"], earn.m_nTotalPurchaseCents, Bucket("IAP:3.33"), Bucket("IAP:9.98")));
        // The earlier Swaps gift plus the product's heart makes two pending entries; the 499
        // product has no gifts.
        Assert.Equal(2, ((ArrayList)ZMiniJSON.Decode(Gifts("IAPBundledGifts"), ZMiniJSON.EJSONNumberDecoding.eDecodeAsDouble)).Count);

        earn.Revert(pud);
        Assert.Equal((0, buckets, gifts), ((int)record["Coins"], m_User.GetCoinBucketsAsString(), Gifts("IAPBundledGifts")));
        Assert.False(IAPBundledGiftSystem.BundledGiftAccepted(heart));
    }

    [Fact]
    public void SpendTakesTheCheapestCoinsFirstNeedsEnoughAndRevertGivesAllBack()
    {
        m_User.EarnCoins(50, "Grind:0");
        m_User.EarnCoins(100, "IAP:10");
        string before = m_User.GetCoinBucketsAsString();
        // The stored count is a double here, but after Modify it still reads back as an int.
        var record = new Hashtable { { "Coins", 150.0 } };
        var pud = new ParseUserData(record);

        var spend = new CParseWalletModifierSpend(120);
        Assert.True(spend.Modify(pud));
        // The 50 free grind coins go first, then 70 coins at 10 cents each, so 700 cents and 30
        // coins are left in IAP:10.
        Assert.Equal((30, 700, 0.0, 30.0), ((int)record["Coins"], spend.m_nTotalPurchaseCents, Bucket("Grind:0"), Bucket("IAP:10")));
        spend.Revert(pud);
        Assert.Equal((150, before), ((int)record["Coins"], m_User.GetCoinBucketsAsString()));

        var tooMuch = new CParseWalletModifierSpend(151);
        // 151 is one more than the 150 held, so Modify fails and leaves the record and buckets as
        // they were.
        Assert.False(tooMuch.Modify(pud));
        Assert.True(tooMuch.FailedBecauseOfInsufficientFunds());
        Assert.Equal((150, before), ((int)record["Coins"], m_User.GetCoinBucketsAsString()));

        var all = new CParseWalletModifierSpend(150);
        Assert.True(all.Modify(pud));
        // 50 × 0 + 100 × 10 = 1000 cents, and emptied buckets are removed, leaving "{}".
        Assert.Equal((0, 1000, "{}"), ((int)record["Coins"], all.m_nTotalPurchaseCents, m_User.GetCoinBucketsAsString()));

        var unreadable = new CParseWalletModifierSpend(1);
        // A count that can't be read also fails, but this is not reported as insufficient funds.
        Assert.False(unreadable.Modify(new ParseUserData(new Hashtable { { "Coins", "many" } })));
        Assert.False(unreadable.FailedBecauseOfInsufficientFunds());
    }

    [Fact]
    public void AcceptGiftBundleClaimsAPendingGiftOnceAndRevertPutsBothListsBack()
    {
        var heart = new BundledGift(zFriendFlixUser.GOLDEN_HEART_GIFT, 24);
        IAPBundledGiftSystem.QueueBundledGift(heart, false);
        string pending = Gifts("IAPBundledGifts"), claimed = Gifts("IAPBundledGiftsClaimed");

        int hearts = zSybeZoUser.giftCount(zSybeZoUser.GiftTypes.unlimitedHeart);
        var accept = new CParseWalletModifierAcceptIAPGiftBundle(heart);
        // The gift lists and gift counts hold the state here, so null is passed in place of user
        // data.
        Assert.True(accept.Modify(null));
        Assert.True(zFriendFlixUser.isGoldenHeartActive(m_User));
        Assert.Equal(hearts + 24, zSybeZoUser.giftCount(zSybeZoUser.GiftTypes.unlimitedHeart));
        // The heart is already claimed, so a second accept fails.
        Assert.False(new CParseWalletModifierAcceptIAPGiftBundle(heart).Modify(null));

        accept.Revert(null);
        Assert.Equal((pending, claimed), (Gifts("IAPBundledGifts"), Gifts("IAPBundledGiftsClaimed")));
        Assert.False(zFriendFlixUser.isGoldenHeartActive(m_User));
        // The revert restores both lists and turns the heart off, yet the gift still counts as
        // accepted.
        Assert.True(IAPBundledGiftSystem.BundledGiftAccepted(heart));
    }

    GameObject[] ShowGoldenHeart()
    {
        GameObject on = new GameObject("on"), off = new GameObject("off");
        var view = new GameObject("heart").AddComponent<UIGoldenHeartEnable>();
        view.m_EnableWhenGoldenHeartOn = new[] { on };
        view.m_EnableWhenGoldenHeartOff = new[] { off };
        // One step lets the new component run and set the objects.
        EngineLoop.Step();
        return new[] { on, off };
    }

    [Fact]
    public void GoldenHeartEnableShowsTheObjectsForTheHeartsStatus()
    {
        IAPBundledGiftSystem.QueueBundledGift(new BundledGift(zFriendFlixUser.GOLDEN_HEART_GIFT, 0), true);
        GameObject[] shown = ShowGoldenHeart();
        // An accepted heart with a count of 0 shows the "off" objects.
        Assert.Equal((false, true), (shown[0].activeSelf, shown[1].activeSelf));

        IAPBundledGiftSystem.QueueBundledGift(new BundledGift(zFriendFlixUser.GOLDEN_HEART_GIFT, 1), true);
        shown = ShowGoldenHeart();
        Assert.Equal((true, false), (shown[0].activeSelf, shown[1].activeSelf));
    }

    [Fact]
    public void StoreNotConnectedPopupCallsBackOnceWithinFiveSecondsOfTheStoreBeingReady()
    {
        ServicesTests.StartServices(null);
        var store = (InAppPurchase)zpackages.IAPPackage.InAppPurchase;
        zmeco.instance = null;
        // The meco singleton and its init flag are reset so that a new instance starts up in this
        // test.
        typeof(zmeco).GetProperty("MecoInitDone").SetValue(null, false);
        new GameObject("meco").AddComponent<zmeco>();
        EngineLoop.Step();
        zmeco.HandleServicesAvailable(null, EventArgs.Empty);
        int calls = 0;
        new GameObject("popup").AddComponent<UIDynamicSalesStoreNotConnectedPopup>().Setup(() => calls++);

        EngineLoop.Run(100, 0.5f);
        // While the store is not ready, the popup never calls back.
        Assert.Equal(0, calls);
        Assert.False(IAPManager.instance.isReadyToPurchase());

        store.StoreStatus = InAppPurchaseStatus.Success;
        Assert.True(EngineLoop.RunUntil(() => IAPManager.instance.isReadyToPurchase(), 1000, 0.5f));
        float ready = Time.time;
        Assert.True(EngineLoop.RunUntil(() => calls == 1, 1000, 0.5f));
        // The callback must come within five seconds of readiness, and the later run checks that
        // it comes only once.
        Assert.InRange(Time.time - ready, 0f, 5f);
        EngineLoop.Run(30, 0.5f);
        Assert.Equal(1, calls);
    }
}
