/// <summary>
/// Tells listeners about the player's power-up inventory; each entry is one power-up by its id.
/// </summary>
public class PowerupInventoryEvent : ZGameEvent
{
	public class Inventory
	{
		public Inventory(string id, Powerup powerup)
		{
			getID = id;
			getPowerup = powerup;
		}

		public string getID { get; private set; }
		public Powerup getPowerup { get; private set; }
	}
}
