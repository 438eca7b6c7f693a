/// <summary>
/// The puzzle's hint settings, kept in a PuzzleAssistanceRes asset.
/// </summary>
[System.Serializable]
public class PuzzleAssistanceData
{
}
