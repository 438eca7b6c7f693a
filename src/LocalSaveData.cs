/// <summary>
/// The player's data kept on this device across runs, in the saved prefs (a file under the persistent data
/// path); each change is written at once.
/// </summary>
public class LocalSaveData
{
	public static string getString(string key, string defaultValue)
	{
		return PreviewLabs.PlayerPrefs.GetString(key, defaultValue);
	}

	public static void setString(string key, string value)
	{
		PreviewLabs.PlayerPrefs.SetString(key, value);
		PreviewLabs.PlayerPrefs.Flush();
	}

	public static float getFloat(string key, float defaultValue)
	{
		return PreviewLabs.PlayerPrefs.GetFloat(key, defaultValue);
	}

	public static void setFloat(string key, float value)
	{
		PreviewLabs.PlayerPrefs.SetFloat(key, value);
		PreviewLabs.PlayerPrefs.Flush();
	}
}
