/// <summary>
/// Raised on the way back from the photo booth to the title screen.
/// </summary>
public class PhotoBoothToTitleEvent : ZGameEvent
{
}
