/// <summary>
/// The player's lives: a level can be played while at least one is left.
/// </summary>
public class LifeTracking
{
	public int lives = 5;

	public bool outOfLives
	{
		get { return lives <= 0; }
	}
}
