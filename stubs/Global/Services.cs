// Stand-in for the services SDK's global front: the online state (dravalinUtils), sign-in (zdkinit, ZdkSession),
// the log service (ZSplunk), the analytics senders (ZDeviceInfo, ZBrowserInfo) and the Facebook wrapper
// (ZFacebookWrapper). Each keeps what it was given, for a caller to read.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using UnityEngine;
using Wellezo.Core.Net;
using Wellezo.Core.Util;
using Wellezo.Dravalin.Misocial.Facebook;

public class dravalinUtils
{
    public static bool IsOnline { get { return NetStatus.Online; } }
}

public class ZdkSession
{
    public ZdkSession(string pid, Snid snId)
    {
        Pid = pid;
        SnId = snId;
    }

    public string Pid { get; private set; }
    public Snid SnId { get; private set; }
}

public class zdkinit
{
    public static zdkinit instance { get; private set; }
    public ZdkSession Session { get; private set; }

    public static void SignIn(string pid, Snid snId) { instance = new zdkinit { Session = new ZdkSession(pid, snId) }; }
    public static void SignOut() { instance = null; }

    // The client is this device's platform.
    public static int GetClientId() { return (int)Application.platform; }
    public static string GetPid() { return instance != null && instance.Session.Pid != null ? instance.Session.Pid : "not set"; }
}

public class ZSplunk
{
    // Each entry: the parameters given, with "event" and "action", or "error".
    public static readonly List<Hashtable> Logged = new List<Hashtable>();

    public static void Event(string name, string action, Hashtable parameters) { Log(parameters, "event", name, "action", action); }
    public static void Error(string message, Hashtable parameters) { Log(parameters, "error", message); }

    private static void Log(Hashtable parameters, params string[] pairs)
    {
        var entry = new Hashtable(parameters);
        for (int i = 0; i < pairs.Length; i += 2)
            entry[pairs[i]] = pairs[i + 1];
        Logged.Add(entry);
    }
}

public class ZDeviceInfo
{
    public static readonly List<Hashtable> Sent = new List<Hashtable>();

    public static void Send()
    {
        Sent.Add(new Hashtable { { "device_id", SystemInfo.deviceUniqueIdentifier }, { "os", SystemInfo.operatingSystem },
            { "screen", Screen.width + "x" + Screen.height } });
    }
}

public class ZBrowserInfo
{
    public static readonly List<Hashtable> Sent = new List<Hashtable>();

    public static void Send()
    {
        Sent.Add(new Hashtable { { "agent", RuntimeInformation.FrameworkDescription }, { "language", CultureInfo.CurrentUICulture.Name } });
    }
}

public class ZFacebookWrapper : FacebookWrapperBase
{
    private static ZFacebookWrapper s_Facebook;

    public static FacebookWrapperBase GetZFacebook() { return s_Facebook ?? (s_Facebook = new ZFacebookWrapper()); }
}
