/// <summary>
/// Adds coins to the "Coins" value. For a positive amount it snapshots the current user's coin
/// buckets before a subclass hook runs, so Revert can subtract the coins and restore that snapshot.
/// </summary>
public class CParseWalletModifierEarn : CParseWalletModifier
{   
    public CParseWalletModifierEarn( int nCoinsToAdd ) {
        m_nCoinsToAdd = nCoinsToAdd;

        m_sCachedCoinBucketTable = null;
    }

    public override bool Modify( ParseUserData oPUD ) {
        oPUD.Increment( "Coins", m_nCoinsToAdd );

        // Only need to make these changes if we actually changed something
        if ( m_nCoinsToAdd > 0 ) {
            // The snapshot is taken before ModifyInternal so that bucket changes made by a
            // subclass can be undone; for zero or negative amounts it stays null.
            m_sCachedCoinBucketTable = zCurrentUser.instance.GetCoinBucketsAsString();

            ModifyInternal( oPUD ); 
        }

        return true;
    }

    public override void Revert( ParseUserData oPUD ) {
        oPUD.Increment( "Coins", -m_nCoinsToAdd );

        // With no snapshot, only the "Coins" value is rolled back before RevertInternal runs.
        if ( string.IsNullOrEmpty( m_sCachedCoinBucketTable ) == false ) {
            zCurrentUser.instance.SetCoinBucketsFromString( m_sCachedCoinBucketTable );
        }

        RevertInternal( oPUD );
    }

    protected virtual void ModifyInternal( ParseUserData oPUD ) {
    }

    protected virtual void RevertInternal( ParseUserData oPUD ) {
    }

    protected int m_nCoinsToAdd;

    private string m_sCachedCoinBucketTable;
}
