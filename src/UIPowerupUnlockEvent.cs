/// <summary>
/// Class definition for UIPowerupUnlockEvent class.
/// </summary>
public class UIPowerupUnlockEvent : ZGameEvent 
{
	public bool active { get; set; }
	public int waiting { get; set; }
	
	/// <summary>
	/// True only once the event is inactive and nothing is waiting.
	/// </summary>
	public bool done
	{
		get
		{
			return (!active && waiting == 0);
		}
	}
}
