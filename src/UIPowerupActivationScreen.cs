/*
 * Shows only the icon whose id equals the inventory's id and hides every other configured icon. It
 * destroys its own game object when a puzzle round ends, and listens for that only while the
 * component is enabled.
 */
using UnityEngine;

/// <summary>
/// Handle display of UIPowerupActivationScreen popup
/// </summary>
public class UIPowerupActivationScreen : MonoBehaviour
{
	[System.Serializable]
	public class PowerupIconObject
	{
		public string id;
		public GameObject icon;
	}
	
	public PowerupIconObject[] m_IconObjects;
	
	public void SetPowerup(PowerupInventoryEvent.Inventory inv)
	{
		foreach (PowerupIconObject obj in m_IconObjects)
		{
			// Entries that are null, have an empty id or have no icon are skipped and keep their
			// current state.
			if (obj != null 
			    && !string.IsNullOrEmpty(obj.id) 
			    && obj.icon != null)
			{
				if(obj.id == inv.getID)
				{
					obj.icon.SetActive(true);
				}
				else
				{
					obj.icon.SetActive(false);
				}
			}
		}
	}

	void OnEnable()
	{
		ZEventSystem.AddListener<PuzzleRoundOverEvent>(OnPuzzleRoundOverEvent);
	}
	
	void OnDisable()
	{
		ZEventSystem.RemoveListener<PuzzleRoundOverEvent>(OnPuzzleRoundOverEvent);
	}
	
	private void OnPuzzleRoundOverEvent(PuzzleRoundOverEvent e)
	{
		ZDestroy.Destroy(gameObject);
	}
}
