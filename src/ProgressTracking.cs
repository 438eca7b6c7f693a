/// <summary>
/// The player's progress through the game: for now, the lives.
/// </summary>
public class ProgressTracking
{
	public LifeTracking life { get; private set; }

	public ProgressTracking()
	{
		life = new LifeTracking();
	}
}
