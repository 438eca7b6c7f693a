/*
 * Builds the game's shared service packages once at startup and exposes them through static
 * properties, so other code can reach them without a reference to this component. Awake finds the
 * app entry whose Facebook app id matches the Facebook app selected in FacebookSettings and takes
 * its AppID and environment. It then builds the packages in dependency order: a thread dispatcher
 * and coroutines first, then networking and the common services layer, the packages built on that
 * layer, logging, social logins, in-app purchases and EOS. Preferences and the device info
 * detector are shared across packages, and GetDeviceUniqueID can also create them before Awake
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;
using Wellezo.Dravalin.Services.Track;
using Wellezo.Dravalin.Misocial.Facebook;
using Facebook.Unity;
using Wellezo.Dravalin.Misocial.Common;
using Wellezo.Core.Net;
using Wellezo.Core.CustomCoroutines;
using Wellezo.Dravalin.Services.Common;
using Wellezo.Dravalin.Services.Auth;
using Wellezo.Dravalin.Misocial.Anonymous;
using Wellezo.Dravalin.Services.EOS;
using Wellezo.Dravalin.Services.Email;
using Wellezo.Dravalin.Services.Log;
using Wellezo.Payments.IAP;
using Wellezo.Core.ZLogger;

public class zpackages : MonoBehaviour
{
    private readonly ILogService logService;

    public enum EAppEnvironment
    {
        Dev = 0,
        Prod
    }
    /// <summary>
    /// Serializable so Unity can show and edit it in the Inspector as the MecoSetup field; its
    /// values feed GameCode and the in-app purchase settings in Awake.
    /// </summary>
    [System.Serializable]
    public struct SMecoSetup
    {
        public string GameCode;
        public string ClientSharedKey;
        public string GoolgePublicKey;
        public string CallbackGameObjectName;
    }
    /// <summary>
    /// One candidate app per Facebook app id; Awake uses the first entry in GameAppIds whose
    /// FacebookAppID equals the selected Facebook app id.
    /// </summary>
    [System.Serializable]
    public struct SWellezoGameApp
    {
        public string AppName;
        public string AppID;
        public string FacebookAppID;
        public EAppEnvironment AppEnv;
    }
    private static readonly Wellezo.Core.ZLogger.Logger log = new Wellezo.Core.ZLogger.Logger(typeof(zpackages));

    /// <summary>
    /// Stays Dev when no GameAppIds entry matches the selected Facebook app id.
    /// </summary>
    public static EAppEnvironment AppEnv { get; private set; }
    public static Coroutines Coroutines { get; set; }
    public static INetPackage Net { get; set; }
    public static IServicesCommonPackage ServicesCommon { get; set; }
    public static IAuthPackage Auth { get; set; }
    public static ITrackPackage Track { get; set; }
    public static IMisocialCommonPackage MisocialCommon { get; set; }
    public static IMisocialAnonymousPackage MisocialAnonymous { get; set; }
    public static IMisocialFacebookPackage MisocialFacebook { get; set; }
    public static InAppPurchasePackage IAPPackage { get; set; }
    public static IEmailPackage Email { get; set; }

    public static IEOSPackage EOS { get; private set; }
    public static ILogServicePackage Log { get; set; }
    public static IDeviceInfoDetector DeviceInfoDetector { get; private set; }
    public static Wellezo.Core.Util.IPreferences Preferences { get; private set; }

    public SMecoSetup MecoSetup;
    public List<SWellezoGameApp> GameAppIds;

    public static string AppID { get; private set; }
    public static string GameCode { get; private set; }


    private NetSettings netSettings;
    private ServicesSettings servicesSettings;
    private MisocialCommonSettings misocialCommonSettings;
    private MisocialAnonymousSettings anonymousSettings;
    private MisocialFacebookSettings facebookSettings;

    private void Awake()
    {
        int iOptions = FacebookSettings.SelectedAppIndex;
        // This id is both the key for the GameAppIds search and the id given to
        // MisocialFacebookSettings.
        string FBAppId = FacebookSettings.AppIds[iOptions];
        GameCode = MecoSetup.GameCode;
        // Reset to null so the check after the loop can tell whether any entry matched, even if an
        // earlier Awake had set it.
        AppID = null;

        AppEnv = EAppEnvironment.Dev;
        // Linear search: with entries for ids A and B and selected id B, the loop stops at the
        // second entry and takes its AppID and AppEnv; any later duplicate of B is ignored.
        for (int idx = 0; idx < GameAppIds.Count; ++idx)
        {
            if (GameAppIds[idx].FacebookAppID == FBAppId)
            {
                AppID = GameAppIds[idx].AppID;
                AppEnv = GameAppIds[idx].AppEnv;
                break;
            }
        }
        // With no matching entry there is no AppID for the services settings, so the application
        // is asked to quit.
        if (AppID == null) { Application.Quit(); }

        netSettings = new NetSettings();
        servicesSettings = new ServicesSettings(AppID, "https://api.gameservices.example/", 10);
        misocialCommonSettings = new MisocialCommonSettings(zApplication.getVersion(), 3);
        anonymousSettings = new MisocialAnonymousSettings("DefaultAnonymousSession");
        string[] properties = new string[]
{
      "public_profile",
      "user_friends",
      "email"
};
        facebookSettings = new MisocialFacebookSettings(FBAppId, properties, false);

        /* Root object for UnityThreadDispatcher */
        Wellezo.Core.UnityUtil.UnityThreadDispatcher threadDispatcher = new Wellezo.Core.UnityUtil.UnityThreadDispatcher();
        // This heartbeat goes to the log package; Track gets a separate one generated in its own
        // constructor call below.
        Wellezo.Core.Util.IHeartBeat heartbeat = threadDispatcher.GenerateHeartBeat();
        CoroutinesPackage coroutines = new CoroutinesPackage(threadDispatcher, Wellezo.Core.CustomCoroutines.UnityCoroutines.CreateAdapter());

        // An instance already created by GetDeviceUniqueID is kept, so both paths share the same
        // preferences.
        if (Preferences == null)
        {
            Preferences = new Wellezo.Core.UnityUtil.UnityPreferences();
        }
        Coroutines = coroutines.Coroutines;
        // From here on each package takes earlier ones as constructor arguments, so Net must
        // precede ServicesCommon, which must precede Auth, Track, Email and Log.
        Net = new NetPackage(new Wellezo.Core.Net.UnityWebClient(netSettings), threadDispatcher, netSettings);
        ServicesCommon = new ServicesCommonPackage(Net, servicesSettings);
        // Always replaced here, unlike Preferences, so a detector created earlier by
        // GetDeviceUniqueID is not reused.
        DeviceInfoDetector = new RenrobexDeviceInfoDetector(Preferences);
        Auth = new AuthPackage(ServicesCommon);
        Track = new TrackPackage(ServicesCommon, threadDispatcher.GenerateHeartBeat(), Net, DeviceInfoDetector, threadDispatcher, Preferences, Application.persistentDataPath);
        Email = new EmailPackage(ServicesCommon);
		Log = new LogServicePackage(ServicesCommon, heartbeat, DeviceInfoDetector);

        // The appender wraps Log.Service, so it can only be registered after Log is built; the
        // name "splunk" is what the first LogConfig below routes to.
        Wellezo.Core.ZLogger.Config.RegisterAppender("splunk", new LogServiceAppender(null, Log.Service));
        // The ".*" patterns match every logger name; the third entry differs from the console
        // entry only in its first flag and in naming ServiceClient.
        Wellezo.Core.ZLogger.Config.Current = new Wellezo.Core.ZLogger.Config(new Wellezo.Core.ZLogger.Config.LogConfig[]
        {
            new Wellezo.Core.ZLogger.Config.LogConfig(true, LogLevel.DEBUG, ".*", new HashSet<string> { "splunk" }),
            new Wellezo.Core.ZLogger.Config.LogConfig(true, LogLevel.INFO, ".*", new HashSet<string> { "console" }),
            new Wellezo.Core.ZLogger.Config.LogConfig(false, LogLevel.INFO, "Wellezo.Dravalin.Services.Common.ServiceClient", new HashSet<string> { "console" }),
        });

        Net.NetStatus.StartPeriodicCheck();
        // MisocialCommon needs Track, and the anonymous and Facebook packages need Auth and Track,
        // which is why they are built after those packages.
        MisocialCommon = new MisocialCommonPackage(misocialCommonSettings, ServicesCommon, Track, Preferences, DeviceInfoDetector);
        MisocialAnonymous = new MisocialAnonymousPackage(anonymousSettings, MisocialCommon, Auth, Track, Preferences, DeviceInfoDetector);
        Wellezo.Dravalin.Misocial.Facebook.FacebookWrapperBase zFacebook = ZFacebookWrapper.GetZFacebook();
		MisocialFacebook = new MisocialFacebookPackage(facebookSettings, zFacebook, Auth, Track, Email, Preferences);
		
        // Filled from MecoSetup, the matched AppID and the locale, currency and bundle version
        // read through RenrobexPlugin.
        var IAPsettings = new InAppPurchaseSettings();
        IAPsettings.GameCode = MecoSetup.GameCode;
        IAPsettings.WellezoAppId = AppID;
        IAPsettings.CallbackGameObjectName = "zdkinit";
        IAPsettings.ClientSharedKey = MecoSetup.ClientSharedKey;
        IAPsettings.GooglePublicKey = MecoSetup.GoolgePublicKey;
        IAPsettings.Locale = RenrobexPlugin.GetLocale();
        IAPsettings.Currency = RenrobexPlugin.GetCurrencyCode();
        IAPsettings.GameVersion = RenrobexPlugin.GetBundleVersion();

        IAPPackage = new InAppPurchasePackage(Net, ServicesCommon, Track, coroutines, servicesSettings, IAPsettings, DeviceInfoDetector);

        EOS = new EOSPackage(ServicesCommon, DeviceInfoDetector);

        // Both handlers only queue an empty action on the thread dispatcher.
        System.Threading.Tasks.TaskScheduler.UnobservedTaskException += (sender, e) => { threadDispatcher.Invoke(() => { }); };
		Wellezo.Core.Util.Result.UncheckedError += (sender, e) => { threadDispatcher.Invoke(() => { }); };
    }

    /// <summary>
    /// Works before Awake: it creates Preferences and the detector on demand and leaves them in the
    /// static properties for later calls.
    /// </summary>
    public static string GetDeviceUniqueID()
    {
        if (Preferences == null)
        {
            Preferences = new Wellezo.Core.UnityUtil.UnityPreferences();
        }

        if (DeviceInfoDetector == null)
        {
            DeviceInfoDetector = new RenrobexDeviceInfoDetector(Preferences);
        }
        return DeviceInfoDetector.DeviceUniqueIdentifier;
    }
}
