/*
 * Holds inspector-assigned references for a cross-promotion ad panel: its image, two button
 * variants, a video texture and a powerup group. It defines no behavior of its own.
 */
using UnityEngine;

public class UICrossPromotionAd : MonoBehaviour
{
	[System.Serializable]
	public class PowerupGroup
	{
		public GameObject 	        m_Transform;
		public GameObject 	        m_Prefab;
	}
	
	public UITexture				m_Texture;
	
	public GameObject				m_IncentivizedButton;
	public GameObject				m_NonIncentivizedButton;
	
	public MMT.MobileMovieTexture 	m_Video;
	
	public PowerupGroup             m_PowerupGroup;
}
