/// <summary>
/// A level of the game, by its zero-based index.
/// </summary>
public class LevelInfo
{
	public int levelIndex
	{
		get;
		private set;
	}

	public LevelInfo(int nLevelIndex)
	{
		levelIndex = nLevelIndex;
	}
}
