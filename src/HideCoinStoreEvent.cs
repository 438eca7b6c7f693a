/// <summary>
/// Raised when the coin store (the bank) closes.
/// </summary>
public class HideCoinStoreEvent : ZGameEvent
{
}
