using UnityEngine;

/// <summary>
/// Handle display of UIPowerupSelectFTUE popup
/// </summary>
public class UIPowerupSelectFTUE : MonoBehaviour
{
	public UILabel m_Label;
	
	/// <summary>
	/// Initialize popup with data
	/// </summary>
	public void SetPowerup(PowerupInventoryEvent.Inventory inv)
	{
		// A null inventory leaves the label unchanged.
		if (inv == null)
		{
			return;
		}
		
		// set text
		string localizationID = inv.getPowerup.m_PresSelectFTUEText;
		
		// With no localization ID the label keeps its existing text.
		if (!string.IsNullOrEmpty(localizationID))
		{
			UIGlobal.setLabelTextSafe(m_Label, Localization.Get(localizationID));
		}
	}
}
