/// <summary>
/// A powerup the player can take into a puzzle.
/// </summary>
[System.Serializable]
public class Powerup
{
	/// <summary>
	/// Localization key of the text shown when the powerup is first presented for selection.
	/// </summary>
	public string m_PresSelectFTUEText;
}
