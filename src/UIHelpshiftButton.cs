/*
 * When OnClick is invoked, opens the Helpshift FAQ or conversation view, whichever action is set
 * on the component.
 */
using UnityEngine;

public class UIHelpshiftButton : MonoBehaviour 
{
    public enum EButtonAction : int
    {
        ShowFAQ,
        ShowConversation,
    }

    public EButtonAction m_Action;

    void OnClick()
    {
        // An action value outside both cases does nothing.
        switch (m_Action)
        {
            case EButtonAction.ShowFAQ:
                zHelpshift.ShowFAQ();
                break;
            case EButtonAction.ShowConversation:
                zHelpshift.ShowConversation();
                break;
        }
    }
}
