/// <summary>
/// <para>User's Game Login.</para> 
/// <param name="Success">True if the user logged into the game, false they logged out or couldn't log in.</param>
/// </summary>
public class LoginEvent : ZGameEvent
{
	public LoginEvent( bool bSuccess ){
		Success = bSuccess;
	}

	/// <summary>
	/// False means either logged out or login failed; the flag does not say which.
	/// </summary>
	public bool Success{
		get;
		private set;
	}
}
