using UnityEngine;

/// <summary>
/// The puzzle board. A round's start hands it the level: it lays out a cell and a spot for each cell of the
/// level, centred on the puzzle, and views the whole board.
/// </summary>
public class Puzzle : MonoBehaviour
{
	public Vector3 m_PieceSpacing = Vector3.one;
	public PuzzleLevelGameRes m_GameRes;

	static Puzzle ms_Instance;

	BoardCell[,] m_Cells = new BoardCell[0, 0];
	BoardSpot[,] m_Spots = new BoardSpot[0, 0];
	int m_nCascadeHolds;

	public static Puzzle get
	{
		get { return ms_Instance; }
	}

	public PuzzleLevelData puzzleLevelData { get; private set; }
	public PuzzleView puzzleView { get; private set; }

	/// <summary>
	/// While held, the board lets no pieces fall or refill.
	/// </summary>
	public bool cascadeHeld
	{
		get { return m_nCascadeHolds > 0; }
	}

	void Awake()
	{
		ms_Instance = this;
		ZEventSystem.AddListener<PuzzleRoundStartEvent>(OnPuzzleRoundStartEvent);
	}

	void OnDestroy()
	{
		ZEventSystem.RemoveListener<PuzzleRoundStartEvent>(OnPuzzleRoundStartEvent);
		if (ms_Instance == this)
			ms_Instance = null;
	}

	void OnPuzzleRoundStartEvent(PuzzleRoundStartEvent e)
	{
		puzzleLevelData = new PuzzleLevelData(e.puzzleLevel, m_GameRes);
		int nCols = puzzleLevelData.columns;
		int nRows = puzzleLevelData.rows;
		m_Cells = new BoardCell[nCols, nRows];
		m_Spots = new BoardSpot[nCols, nRows];
		m_nCascadeHolds = 0;
		for (int row = 0; row < nRows; ++row)
		{
			string sRow = e.puzzleLevel.m_Board[row];
			for (int col = 0; col < sRow.Length; ++col)
			{
				if (sRow[col] == '-')
					continue;
				m_Cells[col, row] = new BoardCell(new CRPair(col, row), sRow[col]);
				// Columns run toward -x and rows toward -y, as BoardReveal.Setup places its items from their first cell.
				Vector3 vPos = new Vector3(((nCols - 1) * 0.5f - col) * m_PieceSpacing.x, ((nRows - 1) * 0.5f - row) * m_PieceSpacing.y, 0);
				m_Spots[col, row] = new BoardSpot(m_Cells[col, row], vPos);
			}
		}
		Vector3 vScale = transform.lossyScale;
		puzzleView = new PuzzleView(transform.position, new Vector2(nCols * m_PieceSpacing.x * vScale.x, nRows * m_PieceSpacing.y * vScale.y));
	}

	bool OnBoard(CRPair coordinates)
	{
		return coordinates.col >= 0 && coordinates.row >= 0 && coordinates.col < m_Cells.GetLength(0) && coordinates.row < m_Cells.GetLength(1);
	}

	/// <summary>
	/// Null off the board or where the level has no cell.
	/// </summary>
	public BoardSpot GetBoardSpot(CRPair coordinates)
	{
		return OnBoard(coordinates) ? m_Spots[coordinates.col, coordinates.row] : null;
	}

	public BoardCell GetBoardCell(CRPair coordinates)
	{
		return OnBoard(coordinates) ? m_Cells[coordinates.col, coordinates.row] : null;
	}

	/// <summary>
	/// Each hold is matched by a release; the cascade runs again once every holder has released it.
	/// </summary>
	public void HoldCascade(bool hold)
	{
		m_nCascadeHolds = Mathf.Max(0, m_nCascadeHolds + (hold ? 1 : -1));
	}
}
