// Stand-in for the user-acquisition tracker SDK (Wellezo.Metrics.UserAcquisition, Adjust behind it): it keeps the
// options it was started with and what it tracked, for a caller to read.
using System.Collections.Generic;
using System.Linq;
using Wellezo.Core.Util;

namespace Wellezo.Metrics.UserAcquisition
{
    public enum TrackerEnvironment { Sandbox, Production }

    public enum TrackerLogLevel { Info, Verbose }

    public class InitializationOptions
    {
        public InitializationOptions(string zid, string appId, TrackerEnvironment environment)
        {
            Zid = zid;
            AppId = appId;
            Environment = environment;
        }

        public string Zid { get; private set; }
        public string AppId { get; private set; }
        public TrackerEnvironment Environment { get; private set; }
        public string GameBundleVersion { get; set; }
        public TrackerLogLevel LogLevel { get; set; } = TrackerLogLevel.Info;
    }

    public class AdjustOptions
    {
        public AdjustOptions(string appToken) { AppToken = appToken; }

        public string AppToken { get; private set; }
        public string AppOpenToken { get; set; }
        public string GameUpdatedToken { get; set; }
        public string RegistrationToken { get; set; }
        public string LeveledUpToken { get; set; }
        public string PurchaseToken { get; set; }
        public string TutorialCompleteToken { get; set; }
        public string FTUECompleteToken { get; set; }
        public Dictionary<string, string> CustomEvents { get; } = new Dictionary<string, string>();

        public void AddCustomEvent(string name, string token) { CustomEvents[name] = token; }
    }

    public abstract class TrackerBase { }

    public class AdjustTracker : TrackerBase
    {
        public AdjustTracker(AdjustOptions options) { Options = options; }

        public AdjustOptions Options { get; private set; }
    }

    public class TransactionInfo
    {
        public TransactionInfo(string transactionId, string receiptData, string receiptSignature) { TransactionId = transactionId; }

        public string TransactionId { get; private set; }
    }

    public static class Tracker
    {
        public static InitializationOptions Options { get; private set; }
        public static TrackerBase[] Trackers { get; private set; }
        public static bool Paused { get; private set; }

        // One line for each thing tracked.
        public static readonly List<string> Tracked = new List<string>();

        // Starts once; false when already started or given no tracker.
        public static bool Initialize(InitializationOptions options, TrackerBase[] trackers)
        {
            if (Options != null || options == null || trackers == null || trackers.Length == 0)
                return false;
            Options = options;
            Trackers = trackers;
            return true;
        }

        public static void TearDown()
        {
            Options = null;
            Trackers = null;
            Paused = false;
            Tracked.Clear();
        }

        // A custom event needs its token from a tracker's options.
        public static bool TrackCustomEvent(string name, Dictionary<string, string> parameters)
        {
            bool known = Trackers != null && Trackers.OfType<AdjustTracker>().Any(t => !string.IsNullOrEmpty(t.Options.CustomEvents.GetValueOrDefault(name)));
            return known && Track(name + string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value)));
        }

        public static bool OnTutorialCompleted(string tutorialId) { return Track("tutorial " + tutorialId); }
        public static bool TrackPurchase(string currencyCode, double value, TransactionInfo info) { return Track("purchase " + value + " " + currencyCode + " " + info.TransactionId); }
        public static bool OnFTUECompleted() { return Track("ftue"); }
        public static bool OnRegistration(Snid snid) { return Track("registration " + snid); }
        public static void OnApplicationPaused() { Paused = true; }
        public static void OnApplicationResumed() { Paused = false; }

        private static bool Track(string line)
        {
            if (Options == null)
                return false;
            Tracked.Add(line);
            return true;
        }
    }
}
