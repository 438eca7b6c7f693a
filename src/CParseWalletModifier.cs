/// <summary>
/// Base for a reversible coin change; Revert is meant to undo exactly what a successful Modify
/// applied.
/// </summary>
public abstract class CParseWalletModifier
{
    /// <summary>
    /// Real money cost of the change in cents; zero means no purchase was involved.
    /// </summary>
    public int m_nTotalPurchaseCents {
        get;
        protected set;
    }

    // Return true if successful.  Return false
    // if not successful.  If FailedBecauseOfInsufficientFunds
    // returns true, then the modify failed because the
    // player could not afford it.
    public abstract bool Modify( ParseUserData oPUD );
    public abstract void Revert( ParseUserData oPUD );
}
