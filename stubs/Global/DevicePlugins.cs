// Stand-in for the native device plug-ins (RenrobexPlugin, RenrobexDeviceInfoDetector, ZindagiPlugin): the locale,
// currency and bundle version of this machine, and a device id kept in the preferences.
using System;
using System.Globalization;
using UnityEngine;
using Wellezo.Core.Util;
using Wellezo.Dravalin.Services.Auth;

public class RenrobexPlugin
{
    public static string GetLocale() { return CultureInfo.CurrentCulture.Name.Replace('-', '_'); }
    public static string GetCurrencyCode() { return RegionInfo.CurrentRegion.ISOCurrencySymbol; }
    public static string GetBundleVersion() { return Application.version; }
}

public class ZindagiPlugin
{
    public static string GetBundleVersion() { return Application.version; }
}

// The id is made on first use and kept in the preferences store it was given.
public class RenrobexDeviceInfoDetector : IDeviceInfoDetector
{
    private const string KEY = "device_unique_id";
    private readonly IPreferences m_Preferences;

    public RenrobexDeviceInfoDetector(IPreferences preferences) { m_Preferences = preferences; }

    public string DeviceUniqueIdentifier
    {
        get
        {
            string id = m_Preferences.GetString(KEY);
            if (id == null)
                m_Preferences.SetString(KEY, id = Guid.NewGuid().ToString("N"));
            return id;
        }
    }
}
