/// <summary>
/// <para>Connected Status.</para> 
/// <param name="connected">If set true it's connected to the cloud, else we lost the connection or haven't established one yet.</param>
/// </summary>
public class ConnectionStatusEvent : ZGameEvent
{
	/// <summary>
	/// The value is fixed at construction, so a change in connection state needs a new event rather
	/// than editing this one.
	/// </summary>
	public ConnectionStatusEvent( bool bConnected ){
		connected = bConnected;
	}

	public bool connected{
		get;
		private set;
	}
}
