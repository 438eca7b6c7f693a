/// <summary>
/// Raised for a content placement (a place in the game where content may be shown) with what happened there.
/// </summary>
public class ContentPlacementEvent : ZGameEvent
{
	public enum eAction
	{
		InvokeSuccessful,
	}

	public eAction action
	{
		get;
		private set;
	}

	public string placement
	{
		get;
		private set;
	}

	public ContentPlacementEvent(eAction eAction, string sPlacement)
	{
		action = eAction;
		placement = sPlacement;
	}
}
