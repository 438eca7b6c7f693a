using UnityEngine;

/// <summary>
/// The part of the puzzle the camera shows, in world space.
/// </summary>
public class PuzzleView
{
	public Vector2 m_Center;
	public Vector2 m_Size;

	public PuzzleView(Vector2 vCenter, Vector2 vSize)
	{
		m_Center = vCenter;
		m_Size = vSize;
	}

	public bool isInView(Vector2 position)
	{
		return Mathf.Abs(position.x - m_Center.x) <= m_Size.x * 0.5f && Mathf.Abs(position.y - m_Center.y) <= m_Size.y * 0.5f;
	}
}
