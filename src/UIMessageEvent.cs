/// <summary>
/// Raised when a UIButtonZ is clicked.
/// </summary>
public class UIMessageEvent : ZGameEvent
{
	public UIButtonZ buttonZ
	{
		get;
		private set;
	}

	public UIMessageEvent(UIButtonZ button)
	{
		buttonZ = button;
	}
}
