/*
 * Plays the arrival particles and stops the trail, but only when an arrival object is assigned.
 */
using UnityEngine;


public class ColorBombFX : MonoBehaviour {

	public GameObject m_Arrived;
	public GameObject m_TrailFX;

	public void StartPostTransitFX()
	{
		if (m_Arrived != null)
		{
			m_Arrived.GetComponent<ParticleSystem>().Play();
			m_TrailFX.GetComponent<ParticleSystem>().Stop();
		}
	}
}
