/// <summary>
/// Game events that carry a wallet-operation kind: a begin event with only the operation, a result
/// event with the operation and a success flag, and a merge event with no data.
/// </summary>
public class CParseOperationEvent : ZGameEvent
{
    public CParseOperationEvent( CParseWrapper.EOperation eOp, bool bResult ) {
        Operation = eOp;
        Result    = bResult;
    }

    public CParseWrapper.EOperation Operation {
        get;
        private set;
    }

    public bool Result {
        get;
        private set;
    }
}

public class CParseOperationBeginEvent : ZGameEvent
{
    public CParseOperationBeginEvent( CParseWrapper.EOperation eOp ) {
        Operation = eOp;
    }

    public CParseWrapper.EOperation Operation {
        get;
        private set;
    }
}

/// <summary>
/// Carries no payload, so a listener can only react to the fact that it was raised.
/// </summary>
public class CParseMergeServerToLocalEvent : ZGameEvent
{
    public CParseMergeServerToLocalEvent() {
    }
}
