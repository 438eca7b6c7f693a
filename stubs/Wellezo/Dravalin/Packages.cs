// Stand-in for the services SDK's packages that the game only builds (sign-in, e-mail, EOS, log service, tracking,
// the Misocial packages): each takes the packages it depends on and refuses a missing one.
using System;
using System.Collections.Generic;
using Wellezo.Core.Net;
using Wellezo.Core.Util;
using Wellezo.Core.ZLogger;
using Wellezo.Dravalin.Misocial.Common;
using Wellezo.Dravalin.Misocial.Facebook;
using Wellezo.Dravalin.Services.Auth;
using Wellezo.Dravalin.Services.Common;
using Wellezo.Dravalin.Services.Email;
using Wellezo.Dravalin.Services.Log;
using Wellezo.Dravalin.Services.Track;

namespace Wellezo.Dravalin
{
    internal static class Dependencies
    {
        // A package built before one it depends on gets null for it.
        internal static void Require(string package, params object[] dependencies)
        {
            int missing = Array.IndexOf(dependencies, null);
            if (missing >= 0)
                throw new ArgumentNullException(package + " dependency " + (missing + 1));
        }
    }
}

namespace Wellezo.Dravalin.Services.Auth
{
    public interface IDeviceInfoDetector
    {
        string DeviceUniqueIdentifier { get; }
    }

    public interface IAuthPackage { }

    public class AuthPackage : IAuthPackage
    {
        public AuthPackage(IServicesCommonPackage servicesCommon) { Dependencies.Require("Auth", servicesCommon); }
    }
}

namespace Wellezo.Dravalin.Services.Email
{
    public interface IEmailPackage { }

    public class EmailPackage : IEmailPackage
    {
        public EmailPackage(IServicesCommonPackage servicesCommon) { Dependencies.Require("Email", servicesCommon); }
    }
}

namespace Wellezo.Dravalin.Services.EOS
{
    public interface IEOSPackage { }

    public class EOSPackage : IEOSPackage
    {
        public EOSPackage(IServicesCommonPackage servicesCommon, IDeviceInfoDetector deviceInfoDetector)
        {
            Dependencies.Require("EOS", servicesCommon, deviceInfoDetector);
        }
    }
}

namespace Wellezo.Dravalin.Services.Log
{
    public interface ILogService { }

    public interface ILogServicePackage
    {
        ILogService Service { get; }
    }

    public class LogServicePackage : ILogServicePackage
    {
        public LogServicePackage(IServicesCommonPackage servicesCommon, IHeartBeat heartBeat, IDeviceInfoDetector deviceInfoDetector)
        {
            Dependencies.Require("Log", servicesCommon, heartBeat, deviceInfoDetector);
            Service = new LogService();
        }

        public ILogService Service { get; private set; }

        private sealed class LogService : ILogService { }
    }

    // The log service's appender: only a name a config may use, given the log service; it sends nothing.
    public class LogServiceAppender : IAppender
    {
        public LogServiceAppender(object layout, ILogService service) { Dependencies.Require("LogServiceAppender", service); }
    }
}

namespace Wellezo.Dravalin.Services.Track
{
    public interface ITrackPackage { }

    public class TrackPackage : ITrackPackage
    {
        public TrackPackage(IServicesCommonPackage servicesCommon, IHeartBeat heartBeat, INetPackage net, IDeviceInfoDetector deviceInfoDetector,
            IThreadDispatcher dispatcher, IPreferences preferences, string persistentDataPath)
        {
            Dependencies.Require("Track", servicesCommon, heartBeat, net, deviceInfoDetector, dispatcher, preferences, persistentDataPath);
        }
    }
}

namespace Wellezo.Dravalin.Misocial.Common
{
    public class MisocialCommonSettings
    {
        public MisocialCommonSettings(string version, int value) { }
    }

    public interface IMisocialCommonPackage { }

    public class MisocialCommonPackage : IMisocialCommonPackage
    {
        public MisocialCommonPackage(MisocialCommonSettings settings, IServicesCommonPackage servicesCommon, ITrackPackage track,
            IPreferences preferences, IDeviceInfoDetector deviceInfoDetector)
        {
            Dependencies.Require("MisocialCommon", settings, servicesCommon, track, preferences, deviceInfoDetector);
        }
    }
}

namespace Wellezo.Dravalin.Misocial.Anonymous
{
    public class MisocialAnonymousSettings
    {
        public MisocialAnonymousSettings(string sessionName) { }
    }

    public interface IMisocialAnonymousPackage { }

    public class MisocialAnonymousPackage : IMisocialAnonymousPackage
    {
        public MisocialAnonymousPackage(MisocialAnonymousSettings settings, IMisocialCommonPackage common, IAuthPackage auth, ITrackPackage track,
            IPreferences preferences, IDeviceInfoDetector deviceInfoDetector)
        {
            Dependencies.Require("MisocialAnonymous", settings, common, auth, track, preferences, deviceInfoDetector);
        }
    }
}

namespace Wellezo.Dravalin.Misocial.Facebook
{
    public abstract class FacebookWrapperBase { }

    public class MisocialFacebookSettings
    {
        public MisocialFacebookSettings(string appId, IEnumerable<string> permissions, bool flag) { }
    }

    public interface IMisocialFacebookPackage { }

    public class MisocialFacebookPackage : IMisocialFacebookPackage
    {
        public MisocialFacebookPackage(MisocialFacebookSettings settings, FacebookWrapperBase facebook, IAuthPackage auth, ITrackPackage track,
            IEmailPackage email, IPreferences preferences)
        {
            Dependencies.Require("MisocialFacebook", settings, facebook, auth, track, email, preferences);
        }
    }
}
