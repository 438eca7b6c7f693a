/// <summary>
/// The game's front to the backend; the operation events name its operations.
/// </summary>
public class CParseWrapper
{
	public enum EOperation
	{
	}
}
