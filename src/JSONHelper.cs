using System.Collections;

/// <summary>
/// Typed reads from decoded JSON tables. The out forms give the default when the key is missing or of another
/// kind; the ref forms leave the value as it was.
/// </summary>
public static class JSONHelper
{
	public static bool TryGetArray(Hashtable table, string key, ref ArrayList value)
	{
		return TryGet(table, key, ref value);
	}

	public static bool TryGetString(Hashtable table, string key, ref string value)
	{
		return TryGet(table, key, ref value);
	}

	public static bool TryGetFloat(Hashtable table, string key, out float value)
	{
		return table.TryExtractValue(key, out value);
	}

	public static bool TryGetInt(Hashtable table, string key, out int value)
	{
		return table.TryExtractValue(key, out value);
	}

	public static bool TryGetBool(Hashtable table, string key, out bool value)
	{
		return table.TryExtractValue(key, out value);
	}

	static bool TryGet<T>(Hashtable table, string key, ref T value)
	{
		T found;
		if (!table.TryExtractValue(key, out found))
			return false;
		value = found;
		return true;
	}
}
