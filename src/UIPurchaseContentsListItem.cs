/*
 * Shows a purchase quantity as plain digits; subclasses override Setup to reformat it.
 */
using UnityEngine;

public class UIPurchaseContentsListItem : MonoBehaviour
{
    public UILabel m_Label;

    public virtual void Setup(int quantity)
    {
        m_Label.text = quantity.ToString();
    }
}
