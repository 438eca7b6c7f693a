using System;
using UnityEngine;

/// <summary>
/// A label counting down to a time (UTC) as hours:minutes:seconds; it stops at zero.
/// </summary>
public class UITimer : MonoBehaviour
{
	public UILabel m_Label;

	DateTime m_EndTime;
	bool m_Counting;

	public void SetCountDownTo(DateTime endTime)
	{
		m_EndTime = endTime;
		m_Counting = true;
		Update();
	}

	void Update()
	{
		if (!m_Counting)
			return;
		TimeSpan left = m_EndTime - DateTime.UtcNow;
		if (left < TimeSpan.Zero)
			left = TimeSpan.Zero;
		m_Label.text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
	}
}
