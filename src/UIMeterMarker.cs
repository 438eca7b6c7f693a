/*
 * Shows an effect when puzzle progress reaches a threshold: SetScore stores it and subscribes, and
 * the first qualifying event activates the effect and unsubscribes.
 */
using UnityEngine;

public class UIMeterMarker : MonoBehaviour
{
	public GameObject m_ActivateVX;

	private int m_Score;
	
	private void OnDisable()
	{
		ZEventSystem.RemoveListener<PuzzleProgressEvent>(OnPuzzleProgressEvent);
	}
	
	private void OnPuzzleProgressEvent(PuzzleProgressEvent e)
	{
		// The comparison uses >=, so a score exactly equal to the threshold triggers the effect.
		if(e.score >= this.m_Score)
		{
			UIGlobal.setActiveSafe(this.m_ActivateVX, true);
			this.OnDisable();
		}
	}
	
	private void SetScore(int nScore)
	{
		m_Score = nScore;
		ZEventSystem.AddListener<PuzzleProgressEvent>(OnPuzzleProgressEvent);
	}
}
