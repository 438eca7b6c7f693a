/// <summary>
/// The game's popups; each name is also the popup's prefab under Resources/UI.
/// </summary>
public static class YGPopupManager
{
	public enum PopupTypes
	{
		PowerupConfirm,
	}
}
