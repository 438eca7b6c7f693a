/*
 * Sets a confirmation screen's title to the localized Retry or Quit text, chosen by the flag
 * passed to SetupQuitConfirm.
 */
using UnityEngine;

public class UIQuitConfirmScreen : MonoBehaviour {
    public UILabel m_TitleLabel;

	void Start () {
	
	}

    public void SetupQuitConfirm(bool bIsRetry)
    {
        if(bIsRetry)
        {
            UIGlobal.setLabelTextSafe(m_TitleLabel, Localization.Get("#Retry"));
        }
        else
        {          
            UIGlobal.setLabelTextSafe(m_TitleLabel, Localization.Get("#Quit"));
        }
    }
}
