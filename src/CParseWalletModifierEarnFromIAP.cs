using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Credits coins for each purchased product, sums the purchase value in cents and queues any
/// bundled gifts, keeping the stored gift list so it can be restored.
/// </summary>
public class CParseWalletModifierEarnFromIAP : CParseWalletModifierEarn
{
	private List<IAPManager.zIAPProduct>    m_pProductList;         // list of products purchased
	private string                          m_sCachedBundledGiftTable;


	// constructor - multi-product version
	public CParseWalletModifierEarnFromIAP( int nTotalCoinsToAdd, List<IAPManager.zIAPProduct> pProductList ) : base( nTotalCoinsToAdd )
	{
		m_pProductList = pProductList;
		m_sCachedBundledGiftTable = null;
	}

	// constructor - single product version
	public CParseWalletModifierEarnFromIAP( IAPManager.zIAPProduct pProduct ) : base( pProduct.quantityTotal )
	{
		m_pProductList = new List<IAPManager.zIAPProduct>();
		m_pProductList.Add( pProduct );
	}

	// earn money, tally percent peanuts spent
	protected override void ModifyInternal( ParseUserData oPUD )
	{
		// CACHE off the bundled gift data table so we can revert if necessary
		m_sCachedBundledGiftTable = zCurrentUser.instance.getString( "IAPBundledGifts", string.Empty, UserDataStore.Local );

		// Reset before summing so a repeated call does not add the previous purchase twice.
		m_nTotalPurchaseCents = 0;

		foreach( IAPManager.zIAPProduct pProduct in m_pProductList )
		{
			int nQuantity = pProduct.quantityTotal;

			// Value is rounded per product, so 3.333 cents per coin times 300 coins adds 1000
			// cents.
			float fCentsPerQuantity = zFriendFlixUser.CalcIAPProductCentsPerQuantity( pProduct );

			// only build so many buckets, base on cent values
			string sFriCoinsBucketKey = zFriendFlixUser.CalcCoinBucketKey( "IAP", fCentsPerQuantity );

			// total the number of cents purchased (for percentage tracking)
			m_nTotalPurchaseCents += Mathf.RoundToInt( fCentsPerQuantity * nQuantity );

			zCurrentUser.instance.EarnCoins( nQuantity, sFriCoinsBucketKey );

			
			// queue any bundled gifts from this product up for later
			foreach( IAPManager.zIAPProduct.BundledGift pGift in pProduct.bundledGifts ) 
			{
				// Gifts are only queued here; accepting them is a separate wallet change.
				IAPBundledGiftSystem.QueueBundledGift( pGift, false );
			}
		}
	}


	// revert earn money, tally percent peanuts spent
	protected override void RevertInternal( ParseUserData oPUD )
	{
		// revert the bundled gift system
		if ( !string.IsNullOrEmpty(m_sCachedBundledGiftTable) )
		{
			// Restores the list saved before queuing, dropping the gifts this purchase added; an
			// empty saved list is not written back.
			zCurrentUser.instance.setString( "IAPBundledGifts", m_sCachedBundledGiftTable, UserDataStore.Local );
			
			// RELOAD bundled gifts
			IAPBundledGiftSystem.LoadBundledGifts();
		}
	}
}
