/// <summary>
/// <para>The services have given the user a zid.</para>
/// <param name="UserZid">The user's zid.</param>
/// </summary>
public class DRAVALINUserZidAvailableEvent : ZGameEvent
{
	public DRAVALINUserZidAvailableEvent( string sUserZid ){
		UserZid = sUserZid;
	}

	public string UserZid{
		get;
		private set;
	}
}
