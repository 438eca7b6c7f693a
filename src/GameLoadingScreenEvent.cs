/*
 * Counts outstanding processes through Add and Remove. Reports processing while that count is
 * above zero and the timeout has not passed.
 */
using UnityEngine;

public class GameLoadingScreenEvent : ZGameEvent
{
	private int m_nProcesses;

	private float m_fTimeOut;

	public bool processing
	{
		get
		{
			return this.m_nProcesses > 0 && UnityEngine.Time.realtimeSinceStartup < this.m_fTimeOut;
		}
	}

	public GameLoadingScreenEvent(float fTimeOutSeconds = 99f)
	{
		// The timeout is measured from construction on the real-time clock, 99 seconds by default.
		this.m_fTimeOut = UnityEngine.Time.realtimeSinceStartup + fTimeOutSeconds;
	}

	public void Add()
	{
		this.m_nProcesses++;
	}

	public void Remove()
	{
		this.m_nProcesses--;
	}
}
