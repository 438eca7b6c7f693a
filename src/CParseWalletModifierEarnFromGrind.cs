/// <summary>
/// Earn modifier whose hook credits the coins to a "Grind" coin bucket on the current user and
/// records no purchase cost.
/// </summary>
public class CParseWalletModifierEarnFromGrind : CParseWalletModifierEarn
{   
    public CParseWalletModifierEarnFromGrind( int nTotalCoinsToAdd ) : base( nTotalCoinsToAdd ) {
    }
    
    protected override void ModifyInternal( ParseUserData oPUD ) {
        string sCoinBucketKey = zFriendFlixUser.CalcCoinBucketKey( "Grind", 0f );

        // Runs only for positive amounts, because the base Modify calls ModifyInternal only then.
        zCurrentUser.instance.EarnCoins( m_nCoinsToAdd, sCoinBucketKey );

        // Grind money will never cost money
        m_nTotalPurchaseCents = 0;
    }
}
