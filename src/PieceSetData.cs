/// <summary>
/// A level's use of a piece set: the set, and the add-on that its pieces carry (none when empty).
/// </summary>
[System.Serializable]
public class PieceSetData
{
	public PuzzlePieceSet m_PieceSet;
	public string m_AddOn;

	public PuzzlePieceSet pieceSetBase
	{
		get { return m_PieceSet; }
	}
}
