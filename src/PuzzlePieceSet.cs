/// <summary>
/// A set of pieces a cell draws from, with the board modifiers its cells start with.
/// </summary>
[System.Serializable]
public class PuzzlePieceSet
{
	public BoardMods m_BoardMods;

	/// <summary>
	/// A cell's modifiers: block and honey layers. They are shared, so a change makes a changed copy.
	/// </summary>
	[System.Serializable]
	public class BoardMods
	{
		public int m_Block;
		public int m_Honey;

		public BoardMods CloneClearBlock()
		{
			BoardMods mods = (BoardMods)MemberwiseClone();
			mods.m_Block = 0;
			return mods;
		}

		public BoardMods CloneForceHoneyValue(int honeyValue)
		{
			BoardMods mods = (BoardMods)MemberwiseClone();
			mods.m_Honey = honeyValue;
			return mods;
		}
	}

	[System.Serializable]
	public class WeightedPiece
	{
		public PuzzlePiece puzzlePiece;
	}
}
