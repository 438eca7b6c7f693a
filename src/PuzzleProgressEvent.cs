/// <summary>
/// The puzzle's score so far, raised as it grows.
/// </summary>
public class PuzzleProgressEvent : ZGameEvent
{
	public PuzzleProgressEvent(int nScore)
	{
		score = nScore;
	}

	public int score { get; private set; }
}
