/*
 * When enabled, sets the timer to count down to the current event's end date.
 */
using UnityEngine;

public class UIGameEventTimer : MonoBehaviour
{
	public UITimer m_uiTimer;

	void OnEnable()
	{
		GameEvent eventPlaying = GameEventManager.get.availableEvent;
		if(eventPlaying == null)
			return;

		m_uiTimer.SetCountDownTo(eventPlaying.m_Data.m_EndDate);
	}
}
