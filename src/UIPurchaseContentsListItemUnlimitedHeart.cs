/*
 * Labels an unlimited-heart duration in hours, using a separate singular string when the quantity
 * is 1.
 */
using UnityEngine;

public class UIPurchaseContentsListItemUnlimitedHeart : UIPurchaseContentsListItem
{
    public override void Setup(int quantity)
    {
        if (quantity == 1) { m_Label.text = Localization.Get("#OneHour"); }
        else { m_Label.text = string.Format(Localization.Get("#Quantity_Hours"), quantity); }
    }
}
