/// <summary>
/// Game event types: two carry no data, and one records whether the IAP gift confirmation is shown.
/// </summary>
public class RequestHideForPopupCreate : ZGameEvent
{
}

public class RequestShowForPopupDestroy : ZGameEvent
{
}

public class ShowUIIAPGiftConfirmationEvent : ZGameEvent
{
    public bool Shown { get; private set; }

    public ShowUIIAPGiftConfirmationEvent(bool bShown)
    {
        Shown = bShown;
    }
}
