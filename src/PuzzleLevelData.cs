using System.Collections.Generic;

/// <summary>
/// The level being played: its stored data, the game's level resources, the board's size, and the add-ons its
/// pieces carry.
/// </summary>
public class PuzzleLevelData
{
	/// <summary>
	/// One add-on of the level (the extra that a piece set's pieces carry), shared by every piece carrying it.
	/// </summary>
	public class AddonTracker
	{
		public readonly string m_Name;

		public AddonTracker(string name)
		{
			m_Name = name;
		}
	}

	Dictionary<string, AddonTracker> m_AddOns = new Dictionary<string, AddonTracker>();

	public PuzzleLevelData(PuzzleLevel level, PuzzleLevelGameRes gameRes)
	{
		puzzleLevel = level;
		puzzleLevelGameRes = gameRes;
		rows = level.m_Board.Count;
		foreach (string row in level.m_Board)
			columns = System.Math.Max(columns, row.Length);
	}

	public int columns { get; private set; }
	public int rows { get; private set; }
	public PuzzleLevel puzzleLevel { get; private set; }
	public PuzzleLevelGameRes puzzleLevelGameRes { get; private set; }

	/// <summary>
	/// The add-on that the piece carries from its piece set; null for no piece or a set without one.
	/// </summary>
	public AddonTracker GetAddOn(PuzzlePiece piece, PieceSetData pieceSetData)
	{
		if (piece == null || pieceSetData == null || string.IsNullOrEmpty(pieceSetData.m_AddOn))
			return null;
		AddonTracker aot;
		if (!m_AddOns.TryGetValue(pieceSetData.m_AddOn, out aot))
			m_AddOns[pieceSetData.m_AddOn] = aot = new AddonTracker(pieceSetData.m_AddOn);
		return aot;
	}
}
