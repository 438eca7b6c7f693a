/*
 * Stores one event's saved progress as per-level and per-reward records, converts it to and from
 * nested Hashtable/ArrayList trees, and combines two copies. ToJSON writes each record into its
 * own fresh table. FromJSON reads the tables back into the existing list entries by index and
 * grows the lists as needed. Merge combines two copies field by field, taking the larger number or
 * the OR of the flags, so a merge never lowers any progress value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class LevelProgress
{
	public float highScore;
	public int stars;
	public int failCount;

	public LevelProgress()
	{}

	public void ToJSON(Hashtable hashTable)
	{
		hashTable["highScore"] = highScore;
		hashTable["stars"] = stars;
		hashTable["failCount"] = failCount;
	}
	
	public void FromJSON(Hashtable hashTable)
	{
		// The fields are passed as out arguments, so JSONHelper assigns every one of them on each
		// call.
		JSONHelper.TryGetFloat(hashTable, "highScore", out highScore);
		JSONHelper.TryGetInt(hashTable, "stars", out stars);
		JSONHelper.TryGetInt(hashTable, "failCount", out failCount);
	}

	public void Merge(LevelProgress levelProgress)
	{
		// Each field keeps the larger of the two values. For example, a highScore of 10 merged
		// with 12 gives 12, and 3 stars merged with 1 stays 3.
		highScore = Mathf.Max(highScore, levelProgress.highScore);
		stars = Mathf.Max(stars, levelProgress.stars);
		failCount = Mathf.Max(failCount, levelProgress.failCount);
	}
}

[System.Serializable]
public class RewardProgress
{
	public bool collected;

	public RewardProgress()
	{}

	public void ToJSON(Hashtable hashTable)
	{
		hashTable["collected"] = collected;
	}
	
	public void FromJSON(Hashtable hashTable)
	{
		JSONHelper.TryGetBool(hashTable, "collected", out collected);
	}

	public void Merge(RewardProgress rewardProgress)
	{
		// Once a reward is collected, it stays collected after any merge.
		collected = collected || rewardProgress.collected;
	}
}

[System.Serializable]
public class GameEventProgress {

	public string eventID = null;
	public int completedCount = 0;
	public bool launchPopupSurfaced = false;

	public List<LevelProgress> levels = new List<LevelProgress>();
	public List<RewardProgress> rewards = new List<RewardProgress>();

	public void ToJSON(Hashtable hashTable)
	{
		hashTable["eventID"] = eventID;
		hashTable["completedCount"] = completedCount;
		hashTable["launchPopupSurfaced"] = launchPopupSurfaced;

		ArrayList levelArray = new ArrayList();
		// The array is a reference, so the entries added below still show up in the table after it
		// is attached.
		hashTable["levels"] = levelArray;

		foreach(LevelProgress levelProgress in levels)
		{
			Hashtable levelHashTable = new Hashtable();
			levelArray.Add(levelHashTable);

			levelProgress.ToJSON(levelHashTable);
		}

		ArrayList rewardArray = new ArrayList();
		hashTable["rewards"] = rewardArray;

		foreach(RewardProgress rewardProgress in rewards)
		{
			Hashtable rewardHashTable = new Hashtable();
			rewardArray.Add(rewardHashTable);

			rewardProgress.ToJSON(rewardHashTable);
		}
	}

	public void FromJSON(Hashtable hashTable)
	{
		// The as cast yields null if the key is absent or holds a non-string value.
		eventID = hashTable["eventID"] as string;
		JSONHelper.TryGetInt(hashTable, "completedCount", out completedCount);
		JSONHelper.TryGetBool(hashTable, "launchPopupSurfaced", out launchPopupSurfaced);

		var levelHashTableArray = hashTable["levels"] as ArrayList;
		
		// Entries are matched by position. List slot i takes the i-th stored table, new slots are
		// appended when needed, and slots past the stored count keep their current values.
		int i = 0;
		foreach(System.Object levelTableObject in levelHashTableArray)
		{
			var levelHashTable = levelTableObject as Hashtable;

			if(levels.Count <= i)
			{
				levels.Add(new LevelProgress());
			}

			levels[i].FromJSON(levelHashTable);

			++i;
		}

		var rewardHashTableArray = hashTable["rewards"] as ArrayList;

		i = 0;
		foreach(System.Object rewardTableObject in rewardHashTableArray)
		{
			var rewardHashTable = rewardTableObject as Hashtable;
			
			if(rewards.Count <= i)
			{
				rewards.Add(new RewardProgress());
			}

			rewards[i].FromJSON(rewardHashTable);

			++i;
		}
	}

	public void Merge(GameEventProgress progress)
	{
		// Progress from a different event is ignored. An empty or unset eventID accepts any event
		// and takes on its ID.
		if(!string.IsNullOrEmpty(eventID) && eventID != progress.eventID)
		{
			return;
		}

		eventID = progress.eventID;
		launchPopupSurfaced = launchPopupSurfaced || progress.launchPopupSurfaced;
		completedCount = Mathf.Max(completedCount, progress.completedCount);

		// Default entries are added until every index in the other copy exists here. Extra local
		// entries are left untouched.
		while(levels.Count < progress.levels.Count)
		{
			levels.Add(new LevelProgress());
		}

		for(int i=0; i < progress.levels.Count; ++i)
		{
			levels[i].Merge(progress.levels[i]);
		}

		while(rewards.Count < progress.rewards.Count)
		{
			rewards.Add(new RewardProgress());
		}

		for(int i=0; i < progress.rewards.Count; ++i)
		{
			rewards[i].Merge(progress.rewards[i]);
		}
	}
}
