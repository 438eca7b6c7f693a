/// <summary>
/// An event in play: its data, its reward chests and the player's progress in it.
/// </summary>
public class GameEvent
{
	public GameEventData m_Data;
	public GameEventProgress m_Progress;
	public CustomRewards m_CustomRewards;

	public GameEvent(GameEventData data, CustomRewards rewards)
	{
		m_Data = data;
		m_CustomRewards = rewards;
		m_Progress = new GameEventProgress();
		m_Progress.eventID = data.m_Name;
	}
}
