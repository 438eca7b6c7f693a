/*
 * Inserts the quantity into the localized format string whose key is held in m_Base.
 */
using UnityEngine;

public class UIPurchaseContentsListItemSwaps : UIPurchaseContentsListItem
{
    public string m_Base;

    public override void Setup(int quantity)
    {
        m_Label.text = string.Format(Localization.Get(m_Base), quantity);
    }
}
