using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists gifts: one item per gift, built from the item prefab of its gift type and showing its quantity.
/// </summary>
public class UIPurchaseContentsList : MonoBehaviour
{
	[System.Serializable]
	public class ItemType
	{
		public zSybeZoUser.GiftTypes m_GiftType;
		public UIPurchaseContentsListItem m_Prefab;
	}

	public List<ItemType> m_ItemTypes = new List<ItemType>();

	readonly List<GameObject> m_Items = new List<GameObject>();

	/// <summary>
	/// Replaces the listed items; a gift type without an item prefab isn't listed.
	/// </summary>
	public void Setup(List<CustomGift> gifts)
	{
		foreach (GameObject item in m_Items)
			Destroy(item);
		m_Items.Clear();

		foreach (CustomGift gift in gifts)
		{
			ItemType itemType = m_ItemTypes.Find(t => t.m_GiftType == gift.gift);
			if (itemType == null)
				continue;
			GameObject item = Prefabber.Build(itemType.m_Prefab.gameObject, transform);
			item.GetComponent<UIPurchaseContentsListItem>().Setup(gift.quantity);
			m_Items.Add(item);
		}
	}
}
