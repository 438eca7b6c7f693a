/// <summary>
/// <para>User Facebook Login.</para>
/// <param name="UserId">String parameter for user ID.</param>
/// <param name="Token">Security token.</param>
/// </summary>
public class FacebookUserIdAndTokenEvent : ZGameEvent
{
	/// <summary>
	/// Both values are stored exactly as passed, with no check for null or empty.
	/// </summary>
	public FacebookUserIdAndTokenEvent( string sUserId, string sToken){
		UserId = sUserId;
		Token = sToken;
	}

	public string UserId{
		get;
		private set;
	}

	/// <summary>
	/// The token is only readable from outside, since the setter is private.
	/// </summary>
	public string Token{
		get;
		private set;
	}
}
