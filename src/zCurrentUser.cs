using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player of this device and their data. Every value is kept locally; a LocalAndServer value also goes into
/// the player's server record, the table of values that the game server stores for them (kept locally too and
/// sent to the game server).
/// </summary>
public class zCurrentUser
{
	const string SERVER_RECORD_KEY = "zCurrentUserServerRecord";
	const string COIN_BUCKETS_KEY = "CoinBuckets";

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

	// The coins held, counted per bucket (by source and cost, see zFriendFlixUser.CalcCoinBucketKey), as a JSON table.
	public string GetCoinBucketsAsString()
	{
		return getString(COIN_BUCKETS_KEY, "{}", UserDataStore.Local);
	}

	public void SetCoinBucketsFromString(string table)
	{
		setString(COIN_BUCKETS_KEY, table, UserDataStore.Local);
	}

	public void EarnCoins(int quantity, string coinBucketKey)
	{
		Hashtable buckets = GetCoinBuckets();
		buckets[coinBucketKey] = buckets.ExtractValue<Hashtable, int>(coinBucketKey) + quantity;
		SetCoinBucketsFromString(ZMiniJSON.Encode(buckets, false));
	}

	// Takes the coins from the cheapest buckets first and returns what the coins taken had cost, in cents.
	public int SpendCoins(int quantity)
	{
		Hashtable buckets = GetCoinBuckets();
		List<string> keys = new List<string>();
		foreach (string key in buckets.Keys)
			keys.Add(key);
		keys.Sort((a, b) => {
			int order = zFriendFlixUser.CalcCoinBucketCentsPerQuantity(a).CompareTo(zFriendFlixUser.CalcCoinBucketCentsPerQuantity(b));
			return order != 0 ? order : string.CompareOrdinal(a, b);
		});
		float cents = 0f;
		foreach (string key in keys)
		{
			int held = buckets.ExtractValue<Hashtable, int>(key);
			int taken = Math.Min(quantity, held);
			quantity -= taken;
			cents += taken * zFriendFlixUser.CalcCoinBucketCentsPerQuantity(key);
			if (taken == held)
				buckets.Remove(key);
			else
				buckets[key] = held - taken;
		}
		SetCoinBucketsFromString(ZMiniJSON.Encode(buckets, false));
		return Mathf.RoundToInt(cents);
	}

	Hashtable GetCoinBuckets()
	{
		return ZMiniJSON.Decode(GetCoinBucketsAsString(), ZMiniJSON.EJSONNumberDecoding.eDecodeAsDouble) as Hashtable ?? new Hashtable();
	}
}
