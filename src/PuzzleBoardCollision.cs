/*
 * Holds a board spot together with a 2D position as a read-only pair.
 */
using UnityEngine;

public class PuzzleBoardCollision
{
	public BoardSpot m_BoardSpot {get; private set;}
	public Vector2 m_Pos{get;private set;}
	
	public PuzzleBoardCollision(BoardSpot bs, Vector2 v)
	{
		m_BoardSpot = bs;
		m_Pos = v;
	}
	
}
