/// <summary>
/// <para>User's Game Logout.</para> 
/// <param name="bNotifyUser">True if the user should be notified of the logout.</param>
/// </summary>
public class LogoutEvent : ZGameEvent 
{
	/// <summary>
	/// The field is public and writable, so a handler can change it after construction and later
	/// handlers see the change.
	/// </summary>
	public bool m_NotifyUser = false;

	public LogoutEvent( bool bNotifyUser ){
		m_NotifyUser = bNotifyUser;
	}
}
