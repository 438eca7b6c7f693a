using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An event's levels in play order: the first is open, and each next one opens once the one before has a star.
/// </summary>
public class CustomLevelProgression : MonoBehaviour
{
	public List<CustomLevelInfo> levelList = new List<CustomLevelInfo>();

	/// <summary>
	/// The available event's level progress gets an entry for each level, as CustomRewards does for rewards.
	/// </summary>
	void Awake()
	{
		List<LevelProgress> levelProgressList = GameEventManager.get.availableEvent.m_Progress.levels;
		for (int i = levelProgressList.Count; i < levelList.Count; ++i)
			levelProgressList.Add(new LevelProgress());
	}

	public bool CalcIsUnlocked(int level, List<LevelProgress> progress)
	{
		return level == 0 || progress[level - 1].stars > 0;
	}

	/// <summary>
	/// Adds the level indexes listed in the text ("0,2" or "0 2") to the list.
	/// </summary>
	public static void BuildRequiredLevels(string requiredLevels, List<int> requiredLevelList)
	{
		if (string.IsNullOrEmpty(requiredLevels))
			return;
		foreach (string sLevel in requiredLevels.Split(new[] { ',', ' ', ';' }, System.StringSplitOptions.RemoveEmptyEntries))
			requiredLevelList.Add(int.Parse(sLevel));
	}
}
