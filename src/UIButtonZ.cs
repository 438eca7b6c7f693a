using UnityEngine;

/// <summary>
/// A button that tells the UI what was clicked: its command, an int and where the button sits.
/// </summary>
public class UIButtonZ : MonoBehaviour
{
	public string m_ClickCommand;
	public int m_IntData;
	public string m_ButtonLocation;

	void OnClick()
	{
		ZEventSystem.Raise(new UIMessageEvent(this));
	}
}
