using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's settings: a string per key, read from Resources/GameConfig (a JSON object; a value that is no
/// string is kept as its JSON text) and changed by the config updates that Apply brings.
/// </summary>
public class GameConfig
{
	static SortedDictionary<string, string> ms_Values;

	static SortedDictionary<string, string> Load()
	{
		if (ms_Values == null)
		{
			ms_Values = new SortedDictionary<string, string>(StringComparer.Ordinal);
			TextAsset asset = Resources.Load<TextAsset>("GameConfig");
			if (asset != null)
				Set(ZMiniJSON.Decode(asset.text, ZMiniJSON.EJSONNumberDecoding.eDecodeAsDouble) as Hashtable);
		}
		return ms_Values;
	}

	/// <summary>
	/// Runs the callback once the settings have loaded; they load from the game's own files, so at once.
	/// </summary>
	public static void ExecuteAfterLoad(Action callback)
	{
		Load();
		callback();
	}

	public static bool TryGetValue(string key, out string value)
	{
		return Load().TryGetValue(key, out value);
	}

	/// <summary>
	/// The settings whose keys start with the prefix, in key order.
	/// </summary>
	public static IEnumerable<KeyValuePair<string, string>> GetPrefixSet(string prefix)
	{
		return Load().Where(kvp => kvp.Key.StartsWith(prefix, StringComparison.Ordinal)).ToList();
	}

	/// <summary>
	/// A config update, as the server sends one: its values replace those under the same keys, a null value
	/// removes its key, and GameConfigUpdatedEvent tells the listeners.
	/// </summary>
	public static void Apply(Hashtable oValues)
	{
		Load();
		Set(oValues);
		ZEventSystem.Raise(new GameConfigUpdatedEvent());
	}

	static void Set(Hashtable oValues)
	{
		if (oValues == null)
			return;
		foreach (DictionaryEntry entry in oValues)
		{
			string key = entry.Key.ToString();
			if (entry.Value == null)
				ms_Values.Remove(key);
			else
				ms_Values[key] = entry.Value as string ?? ZMiniJSON.Encode(entry.Value, false);
		}
	}
}
