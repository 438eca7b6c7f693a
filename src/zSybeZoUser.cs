using System.Collections.Generic;

/// <summary>
/// The user's gifts: what each gift type holds.
/// </summary>
public class zSybeZoUser
{
	public enum GiftTypes
	{
		gold,
		heart,
		unlimitedHeart,
		swaps,
	}

	static readonly Dictionary<GiftTypes, int> ms_Gifts = new Dictionary<GiftTypes, int>();

	/// <summary>
	/// With bStack the quantity adds to what the user holds; without, the user holds at least the quantity
	/// (a gift of time such as unlimited hearts doesn't pile up).
	/// </summary>
	public static void acceptGift(GiftTypes eGift, int nQuantity, bool bStack, string sSource)
	{
		int nHeld = giftCount(eGift);
		ms_Gifts[eGift] = bStack ? nHeld + nQuantity : System.Math.Max(nHeld, nQuantity);
	}

	public static int giftCount(GiftTypes eGift)
	{
		int nHeld;
		return ms_Gifts.TryGetValue(eGift, out nHeld) ? nHeld : 0;
	}
}
