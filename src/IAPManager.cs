using System;
using System.Collections.Generic;

/// <summary>
/// The game's in-app purchases: the products sold and whether the device store can take a purchase now (ready once
/// zmeco has finished starting the store).
/// </summary>
public class IAPManager
{
	static IAPManager ms_Instance;

	public static IAPManager instance
	{
		get
		{
			if (ms_Instance == null)
				ms_Instance = new IAPManager();
			return ms_Instance;
		}
	}

	public bool isReadyToPurchase()
	{
		return zmeco.MecoInitDone;
	}

	/// <summary>
	/// A product of the store: what it costs, how many coins it gives and the gifts that come with it.
	/// </summary>
	public class zIAPProduct
	{
		public zIAPProduct(int priceCents, int quantityTotal, List<BundledGift> bundledGifts)
		{
			this.priceCents = priceCents;
			this.quantityTotal = quantityTotal;
			this.bundledGifts = bundledGifts ?? new List<BundledGift>();
		}

		public int priceCents { get; private set; }
		public int quantityTotal { get; private set; }
		public List<BundledGift> bundledGifts { get; private set; }

		/// <summary>
		/// A gift bought with a product: its type and how many (e.g. hours of unlimited hearts, the golden heart);
		/// claimedTime is set when the player accepts it.
		/// </summary>
		public class BundledGift
		{
			public BundledGift(string type, int quantity)
			{
				this.type = type;
				this.quantity = quantity;
			}

			public string type { get; private set; }
			public int quantity { get; private set; }
			public DateTime? claimedTime { get; set; }
		}
	}
}
