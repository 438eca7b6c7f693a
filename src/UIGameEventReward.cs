/*
 * When enabled, fills the purchase list with the gifts of the current event's reward whose ID
 * equals m_RewardID.
 */
using UnityEngine;

public class UIGameEventReward : MonoBehaviour
{
	public string m_RewardID;
	
	public UIPurchaseContentsList m_PurchaseContentsList;

	//-----------------------------------------------------------------------------
	//     Member Functions
	//-----------------------------------------------------------------------------
	void OnEnable()
	{
		// If the list, event, reward table or reward is missing, setup stops and the list is left
		// as it was.
		if(m_PurchaseContentsList == null)
			return;

		GameEvent eventPlaying = GameEventManager.get.availableEvent;
		if(eventPlaying == null || eventPlaying.m_CustomRewards == null)
			return;

		CustomReward reward = eventPlaying.m_CustomRewards.GetReward(m_RewardID);
		if(reward == null)
			return;

		m_PurchaseContentsList.Setup(reward.gifts);
	}
}
