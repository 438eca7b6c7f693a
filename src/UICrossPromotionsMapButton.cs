/*
 * Shows a map-screen cross-promotion button when a promotion exists for the map_screen event, and
 * deactivates itself otherwise. Show, hide and click are each announced as game events.
 */
using UnityEngine;

public class UICrossPromotionsMapButton : MonoBehaviour 
{ 
	public UITexture m_Texture;

	void Awake()
	{
		CrossPromotionApps.CCrossPromoEventInfo info = CrossPromotionApps.instance.GetCrossPromotionForEvent("map_screen");
		if (info != null)
		{
			ZEventSystem.Raise(new ShowEvent());	
			m_Texture.mainTexture = CrossPromotionApps.instance.GetAppTexture(info.MapImage);
		}
		else
		{
			ZEventSystem.Raise(new HideEvent());	
			gameObject.SetActive(false);
		}
	}


	/// <summary>
	/// Raises ClickedEvent and does nothing else, so any response to the click depends on that
	/// event's listeners.
	/// </summary>
	public void OnClicked()
	{		
		ZEventSystem.Raise(new ClickedEvent());	
	}

    public class HideEvent : ZGameEvent {}
    public class ShowEvent : ZGameEvent {}
    public class ClickedEvent : ZGameEvent {}

	
}
