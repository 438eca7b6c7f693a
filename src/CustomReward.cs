using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A reward chest: its ID, the levels that must have a star ("0,2"), and its gifts.
/// </summary>
[System.Serializable]
public class CustomReward
{
	public string rewardID;
	public string requiredLevels;
	public List<int> requiredLevelList = new List<int>();
	public List<CustomGift> gifts = new List<CustomGift>();

	public void ToJSON(Hashtable table)
	{
		table["rewardID"] = rewardID;
		table["requiredLevels"] = requiredLevels;
		ArrayList giftArray = new ArrayList();
		foreach (CustomGift gift in gifts)
			giftArray.Add(new Hashtable { { "gift", gift.gift.ToString() }, { "quantity", gift.quantity } });
		table["gifts"] = giftArray;
	}

	/// <summary>
	/// Reads what the table holds; the required level list follows the required levels read.
	/// </summary>
	public void FromJSON(Hashtable table)
	{
		JSONHelper.TryGetString(table, "rewardID", ref rewardID);
		if (JSONHelper.TryGetString(table, "requiredLevels", ref requiredLevels))
		{
			requiredLevelList = new List<int>();
			CustomLevelProgression.BuildRequiredLevels(requiredLevels, requiredLevelList);
		}

		ArrayList giftArray = null;
		if (!JSONHelper.TryGetArray(table, "gifts", ref giftArray))
			return;
		gifts = new List<CustomGift>();
		foreach (Hashtable giftTable in giftArray)
		{
			// A gift of an unknown type is left out.
			zSybeZoUser.GiftTypes eGift;
			if (System.Enum.TryParse(giftTable.ExtractValue("gift", ""), out eGift))
				gifts.Add(new CustomGift { gift = eGift, quantity = giftTable.ExtractValue("quantity", 0) });
		}
	}
}
