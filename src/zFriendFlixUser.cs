using System;
using System.Globalization;

/// <summary>
/// Rules about the player shared by the store and the wallet: what a coin cost, which bucket keeps it, and the golden
/// heart, which a claimed "unlimitedHeart" gift keeps on for as many hours as the gift holds.
/// </summary>
public class zFriendFlixUser
{
	public const string GOLDEN_HEART_GIFT = "unlimitedHeart";

	// A product that gives no coins costs nothing per coin.
	public static float CalcIAPProductCentsPerQuantity(IAPManager.zIAPProduct product)
	{
		return product.quantityTotal > 0 ? (float)product.priceCents / product.quantityTotal : 0f;
	}

	// The source and the cents per coin to two places, so like products share a bucket: "IAP:3.33".
	public static string CalcCoinBucketKey(string source, float centsPerQuantity)
	{
		return source + ":" + centsPerQuantity.ToString("0.##", CultureInfo.InvariantCulture);
	}

	// What one coin of the bucket cost, read back from its key.
	public static float CalcCoinBucketCentsPerQuantity(string coinBucketKey)
	{
		return float.Parse(coinBucketKey.Substring(coinBucketKey.LastIndexOf(':') + 1), CultureInfo.InvariantCulture);
	}

	public static bool isGoldenHeartActive(zCurrentUser user)
	{
		DateTime now = NetworkTime.localNow.Value;
		foreach (IAPManager.zIAPProduct.BundledGift gift in IAPBundledGiftSystem.GetClaimedGifts(user))
		{
			if (gift.type == GOLDEN_HEART_GIFT && gift.claimedTime.Value.AddHours(gift.quantity) > now)
				return true;
		}
		return false;
	}
}
