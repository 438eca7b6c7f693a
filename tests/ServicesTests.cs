/*
 * Starts the services layer against a local server object and checks several behaviours: app
 * selection, device id, store purchases, tracking, region lookup, game-server batching and device
 * info. The services code keeps much of its state in statics, so tests reset it by hand through
 * reflection, TearDown or cleared lists. They also remove listeners and callbacks in finally
 * blocks. RunUntil waits in real time for network answers, while EngineLoop steps frames in game
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Facebook.Unity;
using UnityEngine;
using Wellezo.Core.Net;
using Wellezo.Core.Util;
using Wellezo.Metrics.UserAcquisition;
using Wellezo.Payments.IAP;
using Xunit;

public class ServicesTests : EngineTest
{
    /// <summary>
    /// A fresh server for each test, disposed along with it.
    /// </summary>
    readonly StandInServer m_Server = new StandInServer("YOUR_SALT_HERE");

    public override void Dispose()
    {
        m_Server.Dispose();
        // Reset because a test with no matching app requests a quit.
        Application.quitRequested = false;
        base.Dispose();
    }

    static zpackages.SWellezoGameApp App(string appId, string facebookAppId, zpackages.EAppEnvironment env)
    {
        return new zpackages.SWellezoGameApp { AppName = appId, AppID = appId, FacebookAppID = facebookAppId, AppEnv = env };
    }

    // The services object of the boot scene, with the Facebook settings selecting the given app.
    internal static void StartServices(string servicesUrl, string facebookAppId = "fb-prod")
    {
        // A null URL leaves the services offline. The selected Facebook id sits at index 1, and
        // both app-prod and app-late match fb-prod, so the first match wins.
        UnityWebClient.ServicesUrl = servicesUrl;
        FacebookSettings.AppIds = new List<string> { "fb-other", facebookAppId };
        FacebookSettings.SelectedAppIndex = 1;
        ViewComponentTests.Built<zpackages>(p => p.GameAppIds = new List<zpackages.SWellezoGameApp> {
            App("app-dev", "fb-dev", zpackages.EAppEnvironment.Dev),
            App("app-prod", "fb-prod", zpackages.EAppEnvironment.Prod),
            App("app-late", "fb-prod", zpackages.EAppEnvironment.Dev) });
    }

    // Frames in real time, for answers that come over the network.
    static void RunUntil(Func<bool> condition)
    {
        // Waits up to ten seconds of real time. The short sleep lets network answers arrive
        // between frames, and the final assert fails the test if they never do.
        var clock = Stopwatch.StartNew();
        while (!condition() && clock.Elapsed.TotalSeconds < 10)
        {
            EngineLoop.Step();
            Thread.Sleep(2);
        }
        Assert.True(condition());
    }

    static void SetStatic(Type type, string property, object value)
    {
        // Sets a static property on the given type, used to reset state the services keep between
        // tests.
        type.GetProperty(property).SetValue(null, value);
    }

    [Fact]
    public void PackagesTakeTheFirstMatchingAppOrQuitWithoutOne()
    {
        StartServices(m_Server.Url);
        Assert.Equal("app-prod", zpackages.AppID);
        Assert.Equal(zpackages.EAppEnvironment.Prod, zpackages.AppEnv);
        Assert.False(Application.quitRequested);
        Assert.All(new object[] { zpackages.Coroutines, zpackages.Net, zpackages.ServicesCommon, zpackages.Auth, zpackages.Track,
            zpackages.Email, zpackages.Log, zpackages.MisocialCommon, zpackages.MisocialAnonymous, zpackages.MisocialFacebook,
            zpackages.IAPPackage, zpackages.EOS, zpackages.DeviceInfoDetector, zpackages.Preferences }, Assert.NotNull);
        Assert.True(dravalinUtils.IsOnline);

        // With no app for this Facebook id, AppID is null, the environment falls back to Dev, and
        // the app asks to quit.
        StartServices(m_Server.Url, "fb-unknown");
        Assert.Null(zpackages.AppID);
        Assert.Equal(zpackages.EAppEnvironment.Dev, zpackages.AppEnv);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void DeviceIdBeforeAwakeStaysTheSameAfterIt()
    {
        // The id is read before any services start. Starting them must keep the same preferences
        // store, and the id stays unchanged.
        string id = zpackages.GetDeviceUniqueID();
        IPreferences store = zpackages.Preferences;
        StartServices(null);
        Assert.Same(store, zpackages.Preferences);
        Assert.Equal(id, zpackages.GetDeviceUniqueID());
    }

    [Fact]
    public void MecoInitializesWhenTheStoreIsReadyThenQueriesAndPurchases()
    {
        StartServices(null);
        var store = (InAppPurchase)zpackages.IAPPackage.InAppPurchase;
        var item = new PurchasableItem("gold");
        store.Catalog.Add(item);
        // Clears the singleton and its done flag so Built starts a new initialization.
        zmeco.instance = null;
        SetStatic(typeof(zmeco), "MecoInitDone", false);
        var seen = new List<string>();
        Transaction paid = null;
        Action ready = () => seen.Add("ready");
        Action<ReadOnlyCollection<PurchasableItem>> items = list => seen.Add("items " + list.Count);
        Action<string> noItems = error => seen.Add("no items " + error);
        Action<Transaction> succeeded = t => { paid = t; seen.Add("paid " + t.Item.ProductId); };
        Action<Transaction> failed = t => seen.Add("unpaid " + t.Item.ProductId);
        zmeco.readyEvent += ready;
        zmeco.queryInventorySucceededEvent += items;
        zmeco.queryInventoryFailedEvent += noItems;
        zmeco.purchaseSucceededEvent += succeeded;
        zmeco.purchaseFailedEvent += failed;
        try
        {
            ViewComponentTests.Built<zmeco>(m => { });
            EngineLoop.Step();
            zmeco.QueryInventory();
            zmeco.StartPurchase(item);
            EngineLoop.RunFrames(2);
            // Before the services are available, no events fire and billing counts as unsupported.
            Assert.Empty(seen);
            Assert.False(zmeco.IsBillingSupported());

            zmeco.HandleServicesAvailable(null, EventArgs.Empty);
            EngineLoop.RunFrames(2);
            Assert.False(zmeco.MecoInitDone);
            store.StoreStatus = InAppPurchaseStatus.Success;
            store.BillingSupported = true;
            // Init waits on the store: 59 half-second steps (29.5 s) after the store reports
            // success are not enough, but two more (30.5 s) are.
            EngineLoop.Run(59, 0.5f);
            Assert.False(zmeco.MecoInitDone);
            EngineLoop.Run(2, 0.5f);
            Assert.True(zmeco.MecoInitDone);
            Assert.True(zmeco.IsBillingSupported());

            zmeco.QueryInventory();
            zmeco.StartPurchase(item);
            EngineLoop.RunFrames(2);
            // The first purchase fails under the store's default outcome. With Completed the next
            // one succeeds, while an unknown product still fails.
            store.PurchaseOutcome = TransactionStatus.Completed;
            zmeco.StartPurchase(item);
            zmeco.StartPurchase(new PurchasableItem("no_such_product"));
            EngineLoop.RunFrames(2);
            zmeco.FinishPurchase(paid);
            // With billing unavailable, the query fails with the store status as its error text.
            store.StoreStatus = InAppPurchaseStatus.BillingUnavailable;
            zmeco.QueryInventory();
            EngineLoop.RunFrames(2);
            EngineLoop.Broadcast("OnApplicationPause", true);
            EngineLoop.RunFrames(1);
            // ready comes exactly once, and pausing the app pauses the store.
            Assert.Equal(new[] { "ready", "items 1", "unpaid gold", "paid gold", "unpaid no_such_product", "no items BillingUnavailable" }, seen);
            Assert.Equal(new[] { paid }, store.Finished);
            Assert.True(store.Paused);
        }
        finally
        {
            zmeco.readyEvent -= ready;
            zmeco.queryInventorySucceededEvent -= items;
            zmeco.queryInventoryFailedEvent -= noItems;
            zmeco.purchaseSucceededEvent -= succeeded;
            zmeco.purchaseFailedEvent -= failed;
        }
    }

    [Fact]
    public void TrackingStartsTheTrackerOnceOnTheFirstZidAndPassesCallsOn()
    {
        // Tracker is static, so it is torn down both before and after the test.
        Tracker.TearDown();
        StartServices(null);
        var setup = new ztracking.SAdjustAppSetup { AppToken = "app", FTUEToken = "ftue", ChapterCompleteToken = "chapter", NewDeviceIDToken = "device" };
        ztracking tracking = ViewComponentTests.Built<ztracking>(t => t.AdjustSettings = new List<ztracking.SAdjustAppSetup> { setup });
        EngineLoop.Step();
        try
        {
            Assert.False(ztracking.PostFTUECompleted());
            ZEventSystem.Raise(new DRAVALINUserZidAvailableEvent("zid-1"));
            // Only the first zid starts the tracker; the second is ignored.
            ZEventSystem.Raise(new DRAVALINUserZidAvailableEvent("zid-2"));
            Assert.True(tracking.TrackerInitiliazed);
            // The options come from the selected app, the production environment, info logging and
            // the app version.
            Assert.Equal(("zid-1", "app-prod", TrackerEnvironment.Production, TrackerLogLevel.Info, Application.version),
                (Tracker.Options.Zid, Tracker.Options.AppId, Tracker.Options.Environment, Tracker.Options.LogLevel, Tracker.Options.GameBundleVersion));
            AdjustOptions adjust = ((AdjustTracker)Tracker.Trackers.Single()).Options;
            Assert.Equal(("app", "ftue"), (adjust.AppToken, adjust.FTUECompleteToken));
            // invite_fb is registered with an empty token, and PostInviteFB returns false.
            Assert.Equal(new[] { "ChapterComplete=chapter", "NewDeviceID=device", "invite_fb=" },
                adjust.CustomEvents.Select(e => e.Key + "=" + e.Value));

            Assert.True(ztracking.PostChapterComplete());
            Assert.False(ztracking.PostInviteFB(new Dictionary<string, string>()));
            Assert.True(ztracking.PostPurchase(2, "USD", "t-1", "receipt", "signature"));
            Assert.True(ztracking.PostRegistration());
            Assert.Equal(new[] { "ChapterComplete", "purchase 2 USD t-1", "registration Facebook" }, Tracker.Tracked);
            EngineLoop.Broadcast("OnApplicationPause", true);
            Assert.True(Tracker.Paused);
            EngineLoop.Broadcast("OnApplicationPause", false);
            Assert.False(Tracker.Paused);
        }
        finally
        {
            // The component registered its own listener. A delegate built for the same instance
            // and method compares equal to it, so this removes it.
            ZEventSystem.RemoveListener((Action<DRAVALINUserZidAvailableEvent>)Delegate.CreateDelegate(
                typeof(Action<DRAVALINUserZidAvailableEvent>), tracking, "OnDRAVALINUserZidAvailableEvent"));
            Tracker.TearDown();
        }
    }

    /// <summary>
    /// Counts the IPLookupEvent raises this test sees.
    /// </summary>
    int m_Lookups;
    void OnIPLookup(IPLookupEvent e) { m_Lookups++; }

    // A region lookup from the start: the services client cleared, the last answer forgotten.
    void StartLookup(Action startServices)
    {
        zpackages.ServicesCommon = null;
        SetStatic(typeof(ZRegionLookup), "RegionInfo", null);
        SetStatic(typeof(ZRegionLookup), "IsLookupDone", false);
        ZSplunk.Logged.Clear();
        // The lookup object is built before the services start, and two frames later it must not
        // be done yet.
        ViewComponentTests.Built<ZRegionLookup>(r => { });
        EngineLoop.RunFrames(2);
        Assert.False(ZRegionLookup.IsLookupDone);
        startServices();
        RunUntil(() => ZRegionLookup.IsLookupDone);
    }

    [Fact]
    public void RegionLookupAsksTheServicesOnceOnlineAndRaisesIPLookup()
    {
        ZEventSystem.AddListener<IPLookupEvent>(OnIPLookup);
        try
        {
            StartLookup(() => StartServices(m_Server.Url));
            // The local server answers with the loopback address. One IPLookupEvent and one
            // success log entry with no class key follow.
            Assert.Equal("127.0.0.1", ZRegionLookup.RegionInfo["ip"]);
            Assert.Equal(1, m_Lookups);
            Hashtable logged = ZSplunk.Logged.Single();
            Assert.Equal(("RegionLookup", "success", "127.0.0.1", false), (logged["event"], logged["action"], logged["ip"], logged.ContainsKey("class")));
        }
        finally
        {
            ZEventSystem.RemoveListener<IPLookupEvent>(OnIPLookup);
        }
    }

    [Fact]
    public void RegionLookupEndsDoneWithoutRegionWhenOfflineOrRefused()
    {
        ZEventSystem.AddListener<IPLookupEvent>(OnIPLookup);
        try
        {
            // Offline, the lookup still ends done, with no region and nothing logged.
            StartLookup(() => StartServices(null));
            Assert.Null(ZRegionLookup.RegionInfo);
            Assert.Empty(ZSplunk.Logged);

            // No app matches the Facebook app: the services refuse a request without an app id.
            StartLookup(() => StartServices(m_Server.Url, "fb-unknown"));
            Assert.Null(ZRegionLookup.RegionInfo);
            // The refusal is logged with its error, and no IPLookupEvent is raised.
            Assert.Equal("missing app id", ZSplunk.Logged.Single()["error"]);
            Assert.Equal(0, m_Lookups);
        }
        finally
        {
            ZEventSystem.RemoveListener<IPLookupEvent>(OnIPLookup);
        }
    }

    readonly List<string> m_Answers = new List<string>();
    /// <summary>
    /// Records the error text when there is one, otherwise the operation type and its user_data as
    /// JSON.
    /// </summary>
    void OnAnswer(string type, Hashtable result, string error) { m_Answers.Add(error ?? type + " " + ZMiniJSON.Encode(result["user_data"], false)); }

    // The game server's object on an online services start, its answers recorded.
    void StartGameServer()
    {
        StartServices(m_Server.Url);
        // Signs out so no player exists until a test signs one in. With the Prod app selected,
        // m_ProdServer points at this test's server.
        zdkinit.SignOut();
        // Other tests' saves (zCurrentUser's LocalAndServer values) may still wait in the game server's queue.
        foreach (string queue in new[] { "ms_oPendingOperations", "ms_oActiveOperations" })
        {
            object operations = typeof(ZGameServer).GetField(queue, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            // Both queues are private static fields of ZGameServer, so they are cleared through
            // reflection.
            operations.GetType().GetMethod("Clear").Invoke(operations, null);
        }
        ZGameServer.AddCallback(OnAnswer);
        ViewComponentTests.Built<ZGameServer>(s => { s.m_SKU = "sku"; s.m_DevServer = "http://127.0.0.1:9"; s.m_ProdServer = m_Server.Url; });
    }

    [Fact]
    public void GameServerSendsTheQueueAsOneBatchOnceThereIsAPlayer()
    {
        StartGameServer();
        try
        {
            ZGameServer.StoreUser(new Hashtable { { "coins", 5 } });
            ZGameServer.ZOperation fetch = ZGameServer.FetchUser();
            // Without a player nothing is sent, even after real time passes.
            EngineLoop.RunFrames(3);
            Thread.Sleep(100);
            EngineLoop.RunFrames(3);
            Assert.Empty(m_Answers);

            zdkinit.SignIn("player-" + Guid.NewGuid(), Snid.Facebook);
            RunUntil(() => fetch.IsDone);
            // After sign-in, both queued operations go out together: set_user answers with null
            // user data, and get_user returns the 5 coins just stored.
            Assert.Equal(new[] { "set_user null", "get_user {\"coins\":5}" }, m_Answers);
        }
        finally
        {
            ZGameServer.RemoveCallback(OnAnswer);
        }
    }

    [Fact]
    public void GameServerResendsOnWrongRAndReportsErrors()
    {
        StartGameServer();
        try
        {
            // Another player's sequence starts at 1, which this client has passed: the batch goes again with r 1.
            foreach (string player in new[] { "first-" + Guid.NewGuid(), "second-" + Guid.NewGuid() })
            {
                zdkinit.SignIn(player, Snid.Facebook);
                ZGameServer.ZOperation fetch = ZGameServer.FetchUser();
                RunUntil(() => fetch.IsDone);
            }
            Assert.Equal(new[] { "get_user null", "get_user null" }, m_Answers);
            // The resend after a wrong r is not logged as a GameServer error.
            Assert.DoesNotContain(ZSplunk.Logged, e => (string)e["class"] == "GameServer");

            // With the server gone, the fetch fails, and its error text is both the third answer
            // and the last logged error.
            m_Server.Dispose();
            ZGameServer.ZOperation failed = ZGameServer.FetchUser();
            RunUntil(() => failed.IsDone);
            Assert.Equal(3, m_Answers.Count);
            Assert.Equal(m_Answers.Last(), ZSplunk.Logged.Last()["error"]);
        }
        finally
        {
            ZGameServer.RemoveCallback(OnAnswer);
        }
    }

    [Fact]
    public void TechAnalyticsSendsDeviceAndBrowserInfoOnWake()
    {
        // The Sent lists are static and cleared first. After two frames, one device record with
        // this device's id and one browser record have been sent.
        ZDeviceInfo.Sent.Clear();
        ZBrowserInfo.Sent.Clear();
        new GameObject("TechAnalytics").AddComponent<TechAnalytics>();
        EngineLoop.RunFrames(2);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, ZDeviceInfo.Sent.Single()["device_id"]);
        Assert.Single(ZBrowserInfo.Sent);
    }
}
