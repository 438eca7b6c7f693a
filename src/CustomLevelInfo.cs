/// <summary>
/// One level of an event's level map.
/// </summary>
[System.Serializable]
public class CustomLevelInfo
{
	public enum eLevelType
	{
		normal,
		hard,
	}

	public eLevelType type;
}
