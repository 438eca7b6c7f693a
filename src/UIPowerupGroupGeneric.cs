/*
 * Holds a gift-type toggle and a gift quantity label.
 */
using UnityEngine;

public class UIPowerupGroupGeneric : MonoBehaviour {

	public ToggleForType m_ToggleForGiftType;
	public UILabel m_GiftQuantityLabel;
}
