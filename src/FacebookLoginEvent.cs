/// <summary>
/// <para>User's Facebook Login.</para> 
/// <param name="Success">True if the user logged into facebook, false if something failed or they logged out.</param>
/// </summary>
public class FacebookLoginEvent : ZGameEvent
{
	public FacebookLoginEvent( bool bSuccess ){
		Success = bSuccess;
	}

	/// <summary>
	/// False covers both a failed login and a logout, so handlers cannot tell those cases apart
	/// from this flag alone.
	/// </summary>
	public bool Success{
		get;
		private set;
	}
}
