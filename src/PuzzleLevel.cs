using System.Collections.Generic;

/// <summary>
/// A level as it is stored (XmlSerializer): the board, the time limit and the reward layouts.
/// </summary>
[System.Serializable]
public class PuzzleLevel
{
	/// <summary>
	/// One string a row, top row first, one letter a cell: '.' plain, 'B' blocker, 'J' jelly, 'X' no reward may
	/// cover it, '-' no cell.
	/// </summary>
	public List<string> m_Board = new List<string>();
	public bool m_Timed;
	public int m_TimeLimit;
	public List<BoardRevealLayout> m_RevealLayouts = new List<BoardRevealLayout>();

	public bool isTimed
	{
		get { return m_Timed; }
	}

	/// <summary>
	/// One way to lay the level's rewards out; a level picks one of its layouts.
	/// </summary>
	[System.Serializable]
	public class BoardRevealLayout
	{
		public List<BoardRevealExtentData> m_DataList = new List<BoardRevealExtentData>();
	}

	/// <summary>
	/// A reward and the board area (two corner cells) it is placed in.
	/// </summary>
	[System.Serializable]
	public class BoardRevealExtentData
	{
		public BoardReveal.Type m_Type;
		public string m_BoardExtent1;
		public string m_BoardExtent2;
		public bool m_RandomRotateIfAllowed;
	}
}
