using System.Collections.Generic;

/// <summary>
/// A popup's script: the popup manager asks it for the button commands it handles and whether it takes input now.
/// </summary>
public interface IPopupInstance
{
	bool UserInputEnabled();

	void PopulateUIMessageEvents(Dictionary<string, PopupManager.UIMessageEventDelegate> messageEvents);
}
