using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's resources for puzzle levels: the size and prefab of each reward type.
/// </summary>
public class PuzzleLevelGameRes : ScriptableObject
{
	public List<BoardRevealInfo> m_RevealInfo = new List<BoardRevealInfo>();

	[System.Serializable]
	public class BoardRevealInfo
	{
		public BoardReveal.Type m_Type;
		public int m_Width;
		public int m_Height;
		public bool m_RotateAllowed;
		public GameObject m_Prefab;
	}

	public BoardRevealInfo GetRevealInfo(BoardReveal.Type type)
	{
		return m_RevealInfo.Find(info => info.m_Type == type);
	}
}
