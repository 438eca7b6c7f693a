/// <summary>
/// A stage of the puzzle view's moves (PuzzleViewData): how the view gets to its next location.
/// </summary>
public class PuzzleViewStage
{
	public enum eTransition
	{
		pan,
		cut,
	}
}
