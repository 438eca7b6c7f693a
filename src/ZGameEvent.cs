/// <summary>
/// Base of every game event sent through ZEventSystem.
/// </summary>
public class ZGameEvent
{
	public ZGameEvent()
	{
	}
}
