using System.Collections;

/// <summary>
/// The player of this device and their data. Every value is kept locally; a LocalAndServer value also goes into
/// the player's server record, the table of values that the game server stores for them (kept locally too and
/// sent to the game server).
/// </summary>
public class zCurrentUser
{
	const string SERVER_RECORD_KEY = "zCurrentUserServerRecord";

	static zCurrentUser ms_Instance;

	public static zCurrentUser instance
	{
		get
		{
			if (ms_Instance == null)
				ms_Instance = new zCurrentUser();
			return ms_Instance;
		}
	}

	public string getString(string key, string defaultValue, UserDataStore store)
	{
		return LocalSaveData.getString(key, defaultValue);
	}

	public void setString(string key, string value, UserDataStore store)
	{
		LocalSaveData.setString(key, value);
		if (store == UserDataStore.LocalAndServer)
		{
			Hashtable record = ZMiniJSON.Decode(LocalSaveData.getString(SERVER_RECORD_KEY, "{}"), ZMiniJSON.EJSONNumberDecoding.eDecodeAsDouble) as Hashtable ?? new Hashtable();
			record[key] = value;
			LocalSaveData.setString(SERVER_RECORD_KEY, ZMiniJSON.Encode(record, false));
			ZGameServer.StoreUser(record);
		}
	}
}
