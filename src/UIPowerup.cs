using UnityEngine;

/// <summary>
/// A power-up offered for purchase: the inventory entry it shows and what to call when the player confirms the buy.
/// </summary>
public class UIPowerup : MonoBehaviour
{
	public delegate void PowerupConfirmedComplete(bool success);
	public delegate void BuyPowerupConfirmed(PowerupInventoryEvent.Inventory inv, PowerupConfirmedComplete onComplete);

	public BuyPowerupConfirmed m_BuyPowerupConfirmed;

	public PowerupInventoryEvent.Inventory inventory
	{
		get;
		private set;
	}

	public void setup(PowerupInventoryEvent.Inventory inv, BuyPowerupConfirmed onConfirmed)
	{
		inventory = inv;
		m_BuyPowerupConfirmed = onConfirmed;
	}
}
