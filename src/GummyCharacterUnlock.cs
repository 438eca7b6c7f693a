using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which gummy character unlocks at which level, and the level whose loading screen thanks the player for sharing.
/// </summary>
public class GummyCharacterUnlock : MonoBehaviour
{
	[System.Serializable]
	public class Unlock
	{
		public int m_LevelIndex;
		public GummyCharacter.eCharacter m_Character;
	}

	public List<Unlock> m_Unlocks = new List<Unlock>();
	public int m_ShowThanksForSharingLoadingScreenLevel;

	static GummyCharacterUnlock ms_Instance;

	public static GummyCharacterUnlock instance
	{
		get { return ms_Instance; }
	}

	void Awake()
	{
		ms_Instance = this;
	}

	void OnDestroy()
	{
		if (ms_Instance == this)
			ms_Instance = null;
	}

	public int GetShowThanksForSharingLoadingScreenLevel()
	{
		return m_ShowThanksForSharingLoadingScreenLevel;
	}

	/// <summary>
	/// The character unlocked last at or before the level; none before the first unlock.
	/// </summary>
	public GummyCharacter.eCharacter GetUnlockedCharacter(int levelIndex)
	{
		GummyCharacter.eCharacter eCharacter = GummyCharacter.eCharacter.none;
		int nBestLevel = int.MinValue;
		foreach (Unlock oUnlock in m_Unlocks)
		{
			if (oUnlock.m_LevelIndex <= levelIndex && oUnlock.m_LevelIndex >= nBestLevel)
			{
				nBestLevel = oUnlock.m_LevelIndex;
				eCharacter = oUnlock.m_Character;
			}
		}
		return eCharacter;
	}
}
