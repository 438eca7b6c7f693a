/// <summary>
/// Raised when the coin store (the bank) opens.
/// </summary>
public class ShowCoinStoreEvent : ZGameEvent
{
}
