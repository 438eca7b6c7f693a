/// <summary>
/// Deducts coins from "Coins" only when the stored balance covers the amount. It snapshots the coin
/// buckets and records the purchase cents returned by SpendCoins. Subclass hooks run before and
/// after each step, and Revert adds the coins back and restores the snapshot.
/// </summary>
public class CParseWalletModifierSpend : CParseWalletModifier
{
    public CParseWalletModifierSpend( int nCoinsToRemove ) {
        m_nCoinsToRemove         = nCoinsToRemove;
        m_nTotalPurchaseCents    = 0;
        m_sCachedCoinBucketTable = null;
    }

    public override bool Modify( ParseUserData oPUD ) {
        int nCoins = 0;

        // If "Coins" cannot be read as an int, Modify returns false without setting the
        // insufficient-funds flag.
        if ( oPUD.TryGetInt( "Coins", out nCoins ) ) {
            // An equal balance is enough: 30 coins with 30 to remove leaves 0, while 20 coins with
            // 30 to remove sets the flag and fails.
            if ( nCoins >= m_nCoinsToRemove ) {
                PreModifyInternal( oPUD );

                oPUD.Increment( "Coins", -m_nCoinsToRemove );

                if ( m_nCoinsToRemove > 0 ) {
                    // The snapshot is taken before SpendCoins, so Revert can return the buckets to
                    // their state before the spend.
                    m_sCachedCoinBucketTable = zCurrentUser.instance.GetCoinBucketsAsString();
                    m_nTotalPurchaseCents    = zCurrentUser.instance.SpendCoins( m_nCoinsToRemove );
                }

                ModifyInternal( oPUD );
                
                return true;
            } else {
                // Only this path sets the flag that FailedBecauseOfInsufficientFunds reports.
                m_bFailedBecauseOfInsufficientFunds = true;
            }
        }

        return false;
    }

    public override void Revert( ParseUserData oPUD ) {
        PreRevertInternal( oPUD );

        oPUD.Increment( "Coins", m_nCoinsToRemove );

        if ( string.IsNullOrEmpty( m_sCachedCoinBucketTable ) == false ) {
            zCurrentUser.instance.SetCoinBucketsFromString( m_sCachedCoinBucketTable );
        }

        RevertInternal( oPUD );
    }

    public bool FailedBecauseOfInsufficientFunds() {
        return m_bFailedBecauseOfInsufficientFunds;
    }

    protected int m_nCoinsToRemove {
        get;
        private set;
    }

    protected virtual void PreModifyInternal( ParseUserData oPUD ) {
    }

    protected virtual void ModifyInternal( ParseUserData oPUD ) {
    }

    protected virtual void PreRevertInternal( ParseUserData oPUD ) {
    }

    protected virtual void RevertInternal( ParseUserData oPUD ) {
    }

    protected bool m_bFailedBecauseOfInsufficientFunds;

    protected string m_sCachedCoinBucketTable;
}
