/// <summary>
/// A cell of the board as the level lays it out (one letter of PuzzleLevel.m_Board).
/// </summary>
public class BoardCell
{
	public BoardCell(CRPair crCoordinates, char cLetter)
	{
		coordinates = crCoordinates;
		hasBlocker = cLetter == 'B';
		hasJelly = cLetter == 'J';
		canBeReveal = cLetter != 'X';
	}

	public CRPair coordinates { get; private set; }
	public bool hasBlocker { get; private set; }
	public bool hasJelly { get; private set; }
	public bool canBeReveal { get; private set; }
}
