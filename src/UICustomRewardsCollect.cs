using UnityEngine;

/// <summary>
/// The treasure popup's body: lists the gifts of the reward being collected.
/// </summary>
public class UICustomRewardsCollect : MonoBehaviour
{
	public UIPurchaseContentsList m_ContentsList;

	public void Setup(CustomReward reward)
	{
		m_ContentsList.Setup(reward.gifts);
	}
}
