/*
 * Holds the editor-defined reward list and answers reward queries for the map. Awake builds an
 * ID-to-index dictionary, converts each reward's required levels into a level index list, and pads
 * the available event's reward progress so it has at least one entry per reward. A reward is
 * unlocked when every required level has at least one star. Collecting a reward grants its gifts,
 * logs an analytics count and sets its collected flag.
 */
using System.Collections.Generic;
using System.Collections;

public class CustomRewards : UnityEngine.MonoBehaviour
{		
	// Editor
	public List<CustomReward> rewardList;
	
	// Internal
	public Dictionary<string, int> m_rewardIDToRewardIndex;
	
	//---------
	// Unity
	//--------- 
	void Awake()
	{
		BuildRewardInfo();
		BuildRewardProgress();
	}
	
	//---------
	// Internal
	//--------- 
	void BuildRewardInfo()
	{		
		m_rewardIDToRewardIndex = new Dictionary<string, int>();
		for (int i = 0; i < rewardList.Count; i++) 
		{			
			CustomReward rr = rewardList[i];
			string rewardID = rr.rewardID;
			// Dictionary.Add throws on a duplicate key, so reward IDs in rewardList must be
			// unique.
			m_rewardIDToRewardIndex.Add(rewardID, i);

			rr.requiredLevelList = new List<int>();
			// CalcIsRewardUnlocked reads only this rebuilt list, not requiredLevels.
			CustomLevelProgression.BuildRequiredLevels(rr.requiredLevels, rr.requiredLevelList);
		}
	}
	
	void AssertValidIndex(int nRewardIndex)
	{
	}

	//---------------------
	// RewardProgress
	//---------------------
	void BuildRewardProgress()
	{		
		List<RewardProgress> rewardProgressList = GameEventManager.get.availableEvent.m_Progress.rewards;
        List<CustomReward> allRewards = rewardList;

        // New rewards
        for (int i = rewardProgressList.Count; i < allRewards.Count; ++i) {
            rewardProgressList.Add(new RewardProgress());
        }
	}
	
    //---------------------
    // Internal
    //---------------------
    public void CollectReward(int nRewardIndex, List<RewardProgress> rewardProgressList)
    {
		AssertValidIndex(nRewardIndex);
		
        CustomReward reward = rewardList[nRewardIndex];

        string eventName = GameEventManager.get.availableEvent == null ? "none" : GameEventManager.get.availableEvent.m_Data.m_Name;
        Analytics.TrackCount("custom_reward", 1, "collect", eventName, reward.rewardID);

        foreach (CustomGift cg in reward.gifts) 
		{
			zSybeZoUser.acceptGift(cg.gift, cg.quantity, true, "CustomReward");
        }

		rewardProgressList[nRewardIndex].collected = true;
    }	
	
	public int GetRewardIndex(string sRewardID)
	{
		int nIndex;
		// Unknown IDs return -1 instead of throwing.
		return m_rewardIDToRewardIndex.TryGetValue(sRewardID, out nIndex) ? nIndex : -1;
	}
	
	public CustomReward GetReward(string sRewardID)
	{
		int nIndex = GetRewardIndex(sRewardID);		
		if (nIndex < 0) {
			return null;
		}
		
		return rewardList[nIndex];
	}
	
	public bool CalcIsRewardUnlocked(int nReward, List<LevelProgress> progressList)
	{					
		if (nReward < 0 || nReward >= rewardList.Count) // Rewards on server may not match local
		{
			return false;
		}
		
		CustomReward rr = rewardList[nReward];
		
		bool bUnlocked = true;
		// A reward with no required levels counts as unlocked; otherwise every listed level index
		// must have stars > 0.
		foreach (int nLevel in rr.requiredLevelList) 
		{
			bUnlocked &= progressList[nLevel].stars > 0;
		}														
		
		return bUnlocked;
	}
		
	//------------
	// JSON
	//------------	
	public void FromJSON(Hashtable progressionTable)
	{		
        ArrayList rewardListTable = null;
        JSONHelper.TryGetArray(progressionTable, "rewardList", ref rewardListTable);
		for (int i = 0; i < rewardListTable.Count; i++) 
		{
			Hashtable rewardTable = rewardListTable[i] as Hashtable;
			
			string sRewardID = null;
            JSONHelper.TryGetString(rewardTable, "rewardID", ref sRewardID);
			if (sRewardID == null) {
				continue;
			}
			
			int nRewardIndex = GetRewardIndex(sRewardID);
			
			CustomReward rr = null;
			// An unknown ID is parsed into a new reward that is never added to rewardList, so only
			// existing rewards are actually updated.
			if (nRewardIndex < 0) {
				rr = new CustomReward();
			}
			else {
				AssertValidIndex(nRewardIndex);
				rr = rewardList[nRewardIndex];
			}
						
			rr.FromJSON(rewardTable);
		}				
	}
	
	public void ToJSON(Hashtable table)
	{		
		ArrayList rewardListTable = new ArrayList();
		foreach (CustomReward aReward in rewardList) 
		{	
			var rewardTable = new Hashtable();
			aReward.ToJSON(rewardTable);
			rewardListTable.Add(rewardTable);	
		}
		
		table["rewardList"] = rewardListTable;
	}
}
