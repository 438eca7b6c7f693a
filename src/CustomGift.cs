/// <summary>
/// One gift of a reward: a gift type and how many.
/// </summary>
[System.Serializable]
public class CustomGift
{
	public zSybeZoUser.GiftTypes gift;
	public int quantity;
}
