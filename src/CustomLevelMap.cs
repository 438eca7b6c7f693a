/*
 * Drives a level map screen. Setup receives the progression, reward definitions and per-level and
 * per-reward progress lists, then places one pooled map button on each path point and sets each
 * reward chest node open or closed. UI button messages arrive through an event bank that exists
 * only between OnEnable and OnDisable. A map point click either shows the out-of-lives popup or
 * stores the chosen level in the puzzle context and requests the puzzle state. TryOpenRewards
 * opens at most one unlocked, uncollected reward per call, and any popup on top blocks both clicks
 * and reward opening.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CustomLevelMap : MonoBehaviour
{
    /// <summary>
    /// Callback passed to TryOpenRewards and CollectReward, invoked after a reward is marked
    /// collected so the caller can persist progress.
    /// </summary>
    public delegate void SaveProgress();

	[Header("Levels")]
	public MapPath m_MapPath;

	CustomLevelProgression m_Progression;
	List<LevelProgress> m_LevelProgress;

	CustomRewards m_Rewards;
	List<RewardProgress> m_RewardProgress;

	[Header("Rewards")]
	public float m_DelayRewardOpening = 0.0f;
	public GameObject m_MapRewardNodes;
	List<CustomLevelMapReward> m_MapRewardList;

	[Header("Unlock Nodes")]
	public float m_PreUnlockFXDelay = .5f;
	public float m_PreUnlockPresDelay = 0f;
	public float m_PreUnlockDelay = 0f;

	[Header("UI")]
	public GameObject m_MapButton;

    string m_uiOutOfLivesPopupPath;
    GameObject m_uiTreasurePopupPrefab;

	/// <summary>
	/// Set in Start; TryOpenRewards does nothing until m_DelayRewardOpening seconds have passed
	/// from this moment.
	/// </summary>
	float m_fStartTime;

    PuzzleContext m_PuzzleContext;

    ZEventBank m_EventBank;

    //-----------
    // Unity
    //-----------
    void Awake()
    {
    }
	
	// Use this for initialization
	void Start () 
	{
		m_fStartTime = Time.time;
	}

	void OnEnable()
	{
		ZEventSystem.Raise(new EnterMapEvent());

		// The bank holds the UIMessageEvent subscription, and OnDisable removes it, so clicks are
		// ignored while the map is disabled.
		m_EventBank = new ZEventBank(
			ZEventBank.Listener<UIMessageEvent>(OnUIMessageEvent)
		);
	}

	void OnDisable()
	{
		m_EventBank.RemoveAll();
	}
	
    //-----------
    // Public
    //-----------
	public void Setup(PuzzleContext context, CustomLevelProgression progression, CustomRewards rewards, List<LevelProgress> levelProgress, List<RewardProgress> rewardProgress, string outOfLivesPopupPath, GameObject treasurePopupPrefab)
	{
        m_PuzzleContext = context;
        m_Progression = progression;
        m_Rewards = rewards;
        m_LevelProgress = levelProgress;
        m_RewardProgress = rewardProgress;
        m_uiOutOfLivesPopupPath = outOfLivesPopupPath;
        m_uiTreasurePopupPrefab = treasurePopupPrefab;
	
		// Both build steps read the fields assigned above, so the assignments must come first.
		BuildNodes();
		BuildRewards();
	}
	
	//----------------
	// Event Listeners
	//----------------
	void OnUIMessageEvent(UIMessageEvent e)
	{
		ProcessMessage(e.buttonZ.m_ClickCommand, e.buttonZ.m_IntData, e.buttonZ.m_ButtonLocation);
	}
	
	//----------------
	// Internal
	//----------------
    void ProcessMessage(string m, int nData = 0, string sButtonLocation = "")
    {
        // Clicks are ignored while any popup is on the stack, so tapping behind a dialog cannot
        // start a level.
        if (ShowingPopup()) {
            return;
        }

		switch (m) {
            case "map point": {
                ProgressTracking userProgress = Game.Get.progressTracking;
                if (userProgress.life.outOfLives) {
                    if (m_uiOutOfLivesPopupPath != null) {
                        ShowPopup(m_uiOutOfLivesPopupPath);
                    }
                }
                else {
                    // nData is the button's integer data, used directly as an index into
                    // levelList.
                    CustomLevelInfo selectedLevel = m_Progression.levelList[nData];
                    m_PuzzleContext.activeCustomLevelInfo = selectedLevel;
                    // Recurses with "play"; the popup check at the top passes again because this
                    // branch showed no popup.
                    ProcessMessage("play");
                }
            }
            break;

            case "play": {
                zAudioController.Play("SelectPlay");
                UIGlobal.instance.destroyModalsAndPopups();
                Game.Get.RequestPuzzleState(m_PuzzleContext);									
            }
            break;
        }
    }

	public void BuildNodes()
	{
		List<LevelProgress> levelProgress = m_LevelProgress;

		// The l-th ordered point is paired with the l-th level and progress entry, so the path
		// must not have more points than levelList and the progress list have entries.
		m_MapPath.CalcOrderedPoints(m_MapPath.orderedTrans, false);
		int l = 0;
		foreach (Transform pP in m_MapPath.orderedTrans)
		{
			ZObjectPool pool = Map.Get.FindPool(m_MapButton);
			MapNode mapNode = (MapNode)pool.Acquire();
			mapNode.transform.position = pP.position;
			mapNode.transform.rotation = Quaternion.identity;
			mapNode.DisableUpdateFromEvents(true);

			CustomLevelInfo levelInfo = m_Progression.levelList[l];
			LevelProgress progress = levelProgress[l];
			bool bLocked = !m_Progression.CalcIsUnlocked(l, levelProgress);
			bool bPreUnlocked = levelProgress[l].stars > 0;
			mapNode.Set(l, levelInfo.type, false, false, bLocked, progress.stars);

			// A level that is unlocked but has no stars yet is newly reachable, so it replays the
			// unlock animation; levels that already have stars skip it.
			if (bPreUnlocked == false && bLocked == false)
			{
				StartCoroutine(crSetNodeState(mapNode, l));
			}

			++l;
		}
	}

	/// <summary>
	/// Each state change waits for its configured delay, so the sequence lasts the sum of the three
	/// delays (0.5 + 0 + 0 seconds with the defaults).
	/// </summary>
	IEnumerator crSetNodeState(MapNode mapNode, int nLevel)
	{
		mapNode.SetState(MapNode.eState.locked);

		yield return new WaitForSeconds(m_PreUnlockFXDelay);
		mapNode.SetState(MapNode.eState.fx);

		yield return new WaitForSeconds(m_PreUnlockPresDelay);
		ZEventSystem.Raise(new PuzzlePresentationEvent(PuzzlePresentationEvent.types.LevelUnlock));
		
		yield return new WaitForSeconds(m_PreUnlockDelay);
		mapNode.SetState(MapNode.eState.unlocked);
	}
	
	void BuildRewards()
	{
		// Without a rewards component, no chest nodes are processed and m_MapRewardList stays
		// unassigned.
		if (m_Rewards == null) {
			return;
		}

		m_MapRewardList = new List<CustomLevelMapReward>();

		List<LevelProgress> levelProgress = m_LevelProgress;
        List<RewardProgress> rewardProgressList = m_RewardProgress;

        // Inactive children are included. CollectReward indexes the resulting list by reward
        // index, so child order is expected to follow rewardList order.
        CustomLevelMapReward[] allNodes = m_MapRewardNodes.GetComponentsInChildren<CustomLevelMapReward>(true);
		
		foreach (CustomLevelMapReward node in allNodes)
		{
			string rewardID = node.rewardID;

			if (!string.IsNullOrEmpty(node.treasurePrefab)) {
				GameObject treasurePrefab = Prefabber.LoadGameObject(node.treasurePrefab);
				if (treasurePrefab != null) {
					Prefabber.Build(treasurePrefab, transform);
				}
			}

			m_MapRewardList.Add(node);

			int rewardIndex = m_Rewards.GetRewardIndex(rewardID);
			bool bUnlocked = m_Rewards.CalcIsRewardUnlocked(rewardIndex, levelProgress);
            bool bOpen = rewardProgressList[rewardIndex].collected;
			// Collected chests show the open state and all others the closed state.
			if (bOpen) {
				node.SetOpen(true);
			}
			else {
				node.SetClosed(true);
			}
		}
	}
	
	public void TryOpenRewards(SaveProgress saveProgress = null)
	{		
		if (ShowingPopup()) {
			return;
		}

        // For example, with Start at 10 s and a 2 s delay, calls before 12 s return without
        // opening anything.
        if (Time.time < m_fStartTime + m_DelayRewardOpening) {
			return;
		}

		List<LevelProgress> levelProgress = m_LevelProgress;
		List<RewardProgress> rewardProgressList = m_RewardProgress;
		if (rewardProgressList == null) { // Data isn't ready yet
			return;
		}
		
		int nReward = 0;
		foreach (CustomReward rr in m_Rewards.rewardList) 
		{			
			bool bUnlocked = m_Rewards.CalcIsRewardUnlocked(nReward, levelProgress);
            bool bOpen = rewardProgressList[nReward].collected;
			// Picks the first reward, in list order, whose required levels all have stars but
			// which has not been collected yet.
			if (bUnlocked && !bOpen) 
			{
				GameObject popup = ShowPopup(m_uiTreasurePopupPrefab);
				UICustomRewardsCollect collect = popup != null ? popup.GetComponentInChildren<UICustomRewardsCollect>(true) : null;
				if (collect != null) {
					collect.Setup(rr);
				}
				
                // The reward is collected as soon as the popup is shown, not when it is dismissed;
                // later calls return early while that popup stays on top.
                CollectReward(nReward, saveProgress);
				break; // Only open a single chest at a time
			}
			
			++nReward;
		}
	}
	
	public void CollectReward(int nRewardIndex, SaveProgress saveProgress)
	{
		GameEventProgress eventProgress = GameEventManager.get.activeEvent.m_Progress;

        List<RewardProgress> rewardProgressList = m_RewardProgress;
        // Grants the gifts and sets the collected flag in the shared progress list before the save
        // callback runs, so the saved data includes this reward.
        m_Rewards.CollectReward(nRewardIndex, rewardProgressList);

		if (saveProgress != null) {
		    saveProgress();
	    }

        m_MapRewardList[nRewardIndex].SetOpen(true);        
    }
	
	public GameObject ShowPopup(string sPopup)
	{
		GameObject prefab = Prefabber.LoadGameObject(sPopup);
		if (prefab == null) {
			return null;
		}
		
		return ShowPopup(prefab);
	}
	
	public GameObject ShowPopup(GameObject prefab)
	{
		if (prefab == null) {
			return null;
		}
		
		// A null result means no dialog was shown, and the popup stack is left unchanged.
		GameObject oUI = UIGlobal.instance.showModalDialog(prefab);
		if (oUI == null) {
			return null;
		}		
		
		UIGlobal.instance.pushPopup(oUI, false);
		UIGlobal.instance.disableBackbutton(0.3f);

		return oUI;
	}
	
	public void HidePopup()
	{
		// Undoes ShowPopup by removing the top popup's modal dialog and popping it from the stack.
		GameObject popup = UIGlobal.instance.topPopup();
		UIGlobal.instance.removeModalDialog(popup);			
		
		UIGlobal.instance.popPopup(true);
	}
	
	public bool ShowingPopup()
	{
		// Reads the shared UIGlobal popup stack, so popups shown by other code also block map
		// input.
		return UIGlobal.instance.topPopup() != null;
	}			
}
