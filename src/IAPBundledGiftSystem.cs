using System;
using System.Collections;
using System.Collections.Generic;
using BundledGift = IAPManager.zIAPProduct.BundledGift;

/// <summary>
/// The gifts bought with products: pending until the player accepts them, then claimed with the time of acceptance.
/// Both lists are kept in the user's "IAPBundledGifts" and "IAPBundledGiftsClaimed" strings.
/// </summary>
public class IAPBundledGiftSystem
{
	const string PENDING_KEY = "IAPBundledGifts";
	const string CLAIMED_KEY = "IAPBundledGiftsClaimed";
	static readonly DateTime EPOCH = new DateTime(1970, 1, 1);

	static List<BundledGift> ms_Pending;
	static List<BundledGift> ms_Claimed;

	public static void LoadBundledGifts()
	{
		ms_Pending = ReadGifts(zCurrentUser.instance, PENDING_KEY);
		ms_Claimed = ReadGifts(zCurrentUser.instance, CLAIMED_KEY);
	}

	// With bAcceptNow the gift is claimed at once instead of waiting for the player.
	public static void QueueBundledGift(BundledGift gift, bool bAcceptNow)
	{
		if (ms_Pending == null)
			LoadBundledGifts();
		ms_Pending.Add(gift);
		// The claimed list is written too, so that accepting the gift can save both lists and a revert put both back.
		SaveGifts(PENDING_KEY, ms_Pending);
		SaveGifts(CLAIMED_KEY, ms_Claimed);
		if (bAcceptNow)
			BundledGiftAccepted(gift);
	}

	// Moves the gift from the pending list to the claimed one, stamped with the time, and gives it to the user; false
	// when it was not pending.
	public static bool BundledGiftAccepted(BundledGift gift)
	{
		if (ms_Pending == null)
			LoadBundledGifts();
		int index = ms_Pending.FindIndex(g => g.type == gift.type && g.quantity == gift.quantity);
		if (index < 0)
			return false;
		ms_Pending.RemoveAt(index);
		ms_Claimed.Add(new BundledGift(gift.type, gift.quantity) { claimedTime = NetworkTime.localNow.Value });
		SaveGifts(PENDING_KEY, ms_Pending);
		SaveGifts(CLAIMED_KEY, ms_Claimed);
		zSybeZoUser.GiftTypes eGift;
		if (Enum.TryParse(gift.type, out eGift))
			zSybeZoUser.acceptGift(eGift, gift.quantity, true, "IAP");
		return true;
	}

	public static List<BundledGift> GetClaimedGifts(zCurrentUser user)
	{
		return ReadGifts(user, CLAIMED_KEY);
	}

	static List<BundledGift> ReadGifts(zCurrentUser user, string key)
	{
		List<BundledGift> gifts = new List<BundledGift>();
		ArrayList list = ZMiniJSON.Decode(user.getString(key, "[]", UserDataStore.Local), ZMiniJSON.EJSONNumberDecoding.eDecodeAsDouble) as ArrayList;
		foreach (Hashtable entry in list ?? new ArrayList())
		{
			BundledGift gift = new BundledGift(entry.ExtractValue<Hashtable, string>("type"), entry.ExtractValue<Hashtable, int>("quantity"));
			if (entry.ContainsKey("claimed"))
				gift.claimedTime = EPOCH.AddSeconds(entry.ExtractValue<Hashtable, double>("claimed"));
			gifts.Add(gift);
		}
		return gifts;
	}

	static void SaveGifts(string key, List<BundledGift> gifts)
	{
		ArrayList list = new ArrayList();
		foreach (BundledGift gift in gifts)
		{
			Hashtable entry = new Hashtable();
			entry["type"] = gift.type;
			entry["quantity"] = gift.quantity;
			if (gift.claimedTime.HasValue)
				entry["claimed"] = (gift.claimedTime.Value - EPOCH).TotalSeconds;
			list.Add(entry);
		}
		zCurrentUser.instance.setString(key, ZMiniJSON.Encode(list, false), UserDataStore.Local);
	}
}
