/// <summary>
/// The game's front to the backend; the operations it runs are named here for the operation events.
/// </summary>
public class CParseWrapper
{
	public enum EOperation
	{
		eFetchUser,
		eSaveUser,
		eModifyWallet,
	}
}
