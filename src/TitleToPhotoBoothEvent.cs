/// <summary>
/// Raised on the way from the title screen to the photo booth.
/// </summary>
public class TitleToPhotoBoothEvent : ZGameEvent
{
}
