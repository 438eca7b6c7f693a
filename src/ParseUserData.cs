using System.Collections;

/// <summary>
/// The player's record on the backend (the table the game server keeps for them) as the wallet changes see it.
/// </summary>
public class ParseUserData
{
	private Hashtable m_Data;

	public ParseUserData(Hashtable data)
	{
		m_Data = data ?? new Hashtable();
	}

	// False when the value is missing or not a number.
	public bool TryGetInt(string key, out int value)
	{
		return m_Data.TryExtractValue(key, out value);
	}

	// A missing value counts from zero, as the backend's increment does.
	public void Increment(string key, int amount)
	{
		int value;
		TryGetInt(key, out value);
		m_Data[key] = value + amount;
	}
}
