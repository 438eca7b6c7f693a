/// <summary>
/// Event carrying whether a UI whoosh is on or off, fixed at construction.
/// </summary>
public class UIWhooshEvent : ZGameEvent
{
    public enum eTypes
    {
        WhooshOn,
        WhooshOff,
    }

    public UIWhooshEvent(eTypes type)
    {
        this.type = type;
    }

    public eTypes type { get; private set; }
}
