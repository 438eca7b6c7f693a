/*
 * Gold variant whose Setup just shows the quantity as digits, like the base.
 */
using UnityEngine;

public class UIPurchaseContentsListItemGold : UIPurchaseContentsListItem
{
    public UISprite m_Sprite;
    public GameObject m_Sparkle;

    public override void Setup(int quantity)
    {
        base.Setup(quantity);
    }
}
