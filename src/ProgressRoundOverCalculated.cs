/// <summary>
/// Raised once a finished round's progress has been worked out: its level, whether the round was completed and
/// whether the level was passed.
/// </summary>
public class ProgressRoundOverCalculated : ZGameEvent
{
	public LevelInfo m_LevelInfo;
	public bool m_Completed;
	public bool m_Passed;

	public ProgressRoundOverCalculated(LevelInfo levelInfo, bool bCompleted, bool bPassed)
	{
		m_LevelInfo = levelInfo;
		m_Completed = bCompleted;
		m_Passed = bPassed;
	}
}
