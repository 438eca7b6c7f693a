/// <summary>
/// Asks for a presentation (a sound and show) of the given type.
/// </summary>
public class PuzzlePresentationEvent : ZGameEvent
{
	public enum types
	{
		LevelUnlock,
	}

	public PuzzlePresentationEvent(types e)
	{
		type = e;
	}

	public types type { get; private set; }
}
