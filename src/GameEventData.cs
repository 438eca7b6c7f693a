/// <summary>
/// What defines an event: its name and when it ends (UTC).
/// </summary>
[System.Serializable]
public class GameEventData
{
	public string m_Name;
	public System.DateTime m_EndDate;
}
