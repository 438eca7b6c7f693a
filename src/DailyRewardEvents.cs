/// <summary>
/// Event carrying one of six daily-reward kinds, set in the constructor and read-only afterwards.
/// </summary>
public class DailyRewardEvents : ZGameEvent
{
    public enum types
    {
        KeyCollect,
        CoinCollect,
        ChestOpen,
        DaySuccess,
        KeyCharge,
        ChestCollectPowerup
    }

    public DailyRewardEvents(types e)
    {
        type = e;
    }
    
    public types type { get; private set; }
}
