using UnityEngine;


/// <summary>
/// Accepts one bundled gift, saving both the pending and the claimed gift lists first so either can
/// be restored if the server transaction fails.
/// </summary>
public class CParseWalletModifierAcceptIAPGiftBundle : CParseWalletModifier
{
	private IAPManager.zIAPProduct.BundledGift      m_pGift;

	private string                  				m_sCachedBundledGiftTable;
	private string									m_sCachedBundledGiftClaimedTable;

	
	// constructor
	public CParseWalletModifierAcceptIAPGiftBundle( IAPManager.zIAPProduct.BundledGift pGift )
	{
		m_pGift = pGift;
		m_sCachedBundledGiftTable = null;
		m_sCachedBundledGiftClaimedTable = null;
	}
	

	// claim this gift, mark it with a time stamp and as claimed
	public override bool Modify( ParseUserData oPUD )
	{
		// CACHE off the bundled gift data table so we can revert if necessary
		m_sCachedBundledGiftTable = zCurrentUser.instance.getString( "IAPBundledGifts", string.Empty, UserDataStore.Local );
		// Both lists must be read before acceptance, since accepting changes them.
		m_sCachedBundledGiftClaimedTable = zCurrentUser.instance.getString( "IAPBundledGiftsClaimed", string.Empty, UserDataStore.Local );
		
		// first, accept this gift
		bool bResult = IAPBundledGiftSystem.BundledGiftAccepted( m_pGift );
		return bResult;
	}

	// we need a way to revert in the event that the earn fails (server transaction processing)
	public override void Revert( ParseUserData oPUD )
	{
		// Tracks whether any list was written back, so gifts are reloaded once and only when
		// something changed.
		bool bRevert = false;

		// if new entry made into data file, revert it
		// revert the bundled gift system
		if ( !string.IsNullOrEmpty(m_sCachedBundledGiftTable) )
		{
			bRevert = true;
			zCurrentUser.instance.setString( "IAPBundledGifts", m_sCachedBundledGiftTable, UserDataStore.Local );
		}

		// if new entry made into list of claimed, revert it
		// revert the claimed gifts system
		if ( !string.IsNullOrEmpty(m_sCachedBundledGiftClaimedTable) )
		{
			bRevert = true;
			zCurrentUser.instance.setString( "IAPBundledGiftsClaimed", m_sCachedBundledGiftClaimedTable, UserDataStore.Local );
		}

		// Reload so the in-memory gift state matches the restored stored lists.
		if ( bRevert )
		{
			// RELOAD bundled gifts
			IAPBundledGiftSystem.LoadBundledGifts();
		}
	}
}
