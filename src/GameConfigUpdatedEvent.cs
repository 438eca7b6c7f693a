/// <summary>
/// Raised when a config update has changed the game's settings.
/// </summary>
public class GameConfigUpdatedEvent : ZGameEvent
{
}
