using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The running application: its version, the device's language, and the languages by their two-letter codes.
/// </summary>
public class zApplication
{
	static zApplication ms_Instance;

	Dictionary<string, string> m_Languages;

	public static zApplication instance
	{
		get
		{
			if (ms_Instance == null)
				ms_Instance = new zApplication();
			return ms_Instance;
		}
	}

	/// <summary>
	/// The two-letter code of the device's language; null when the device names none.
	/// </summary>
	public string languageCode
	{
		get
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			return culture.Equals(CultureInfo.InvariantCulture) ? null : culture.TwoLetterISOLanguageName;
		}
	}

	/// <summary>
	/// Each language's English name ("English", "French") by its two-letter code ("en", "fr").
	/// </summary>
	public Dictionary<string, string> languages
	{
		get
		{
			if (m_Languages == null)
				m_Languages = CultureInfo.GetCultures(CultureTypes.NeutralCultures).Where(c => !c.Equals(CultureInfo.InvariantCulture))
					.GroupBy(c => c.TwoLetterISOLanguageName).ToDictionary(g => g.Key, g => g.First().EnglishName);
			return m_Languages;
		}
	}

	/// <summary>
	/// The version of this build, as the player settings give it.
	/// </summary>
	public static string getVersion()
	{
		return Application.version;
	}
}
