using UnityEngine;

/// <summary>
/// A cell of the board in play: where it sits in the puzzle and whether a blocker or jelly is still on it.
/// </summary>
public class BoardSpot
{
	readonly BoardCell m_Cell;

	public BoardSpot(BoardCell cell, Vector3 vLocalPosition)
	{
		m_Cell = cell;
		localPosition = vLocalPosition;
		hasBlocker = cell.hasBlocker;
		hasJelly = cell.hasJelly;
	}

	public Vector3 localPosition { get; private set; }
	public bool hasBlocker { get; private set; }
	public bool hasJelly { get; private set; }

	/// <summary>
	/// The reward covering this spot, told of every change to it.
	/// </summary>
	public BoardReveal boardReveal { get; private set; }

	public CRPair coordinates
	{
		get { return m_Cell.coordinates; }
	}

	public bool canBeReveal
	{
		get { return m_Cell.canBeReveal; }
	}

	public void TempSetBoardReveal(BoardReveal reveal)
	{
		boardReveal = reveal;
	}

	/// <summary>
	/// The board's change of the spot's blocker or jelly (one is broken or spreads).
	/// </summary>
	public void SetBlockerAndJelly(bool bBlocker, bool bJelly)
	{
		hasBlocker = bBlocker;
		hasJelly = bJelly;
		if (boardReveal != null)
			boardReveal.BoardSpotUpdated(this);
	}
}
