/*
 * Swaps a pot between idle and selected animation and effect objects, keeping exactly one of the
 * two effects active.
 */
using UnityEngine;

public class BoilingPot : MonoBehaviour {

	public string m_Idle;
	public string m_SelectedAnim;
	public GameObject fxIdle;
	public GameObject fxActive;

	bool m_bTriggered = false;

	void PieceTriggered()
	{
		m_bTriggered = true;
		PieceSelected(true);
	}

	void PieceSelected(bool bSelected)
	{
		// Once triggered, the selected state sticks even when later calls pass false.
		bSelected |= m_bTriggered;

		if (bSelected)
		{
			GetComponent<Animation>().Play(m_SelectedAnim);
		}
		else
		{
			GetComponent<Animation>().Play(m_Idle);
		}

		fxActive.SetActive(bSelected);
		fxIdle.SetActive(!bSelected);
	}
}
