/*
 * At Start, chooses portrait or landscape from the screen dimensions. It toggles the matching
 * object lists and sets the enabled state of the optional camera and anchor scripts.
 */
using UnityEngine;

public class EnableByAspectRatio : MonoBehaviour {
  public GameObject[] m_PortraitOnlyObjects;
  public GameObject[] m_LandscapeOnlyObjects;
  public ModifyCamera m_ModifyCameraScript;
  public bool m_ModifyCameraOnlyInPortriatMode = true;
  public UIAnchor m_UIAnchorScript;
  public bool m_UIAnchorOnlyInPortraitMode = true;
  
  void Start() {
    // A screen with equal height and width counts as landscape.
    bool bUsePortraitMode = Screen.height > Screen.width;
    SetObjectsEnabled(m_PortraitOnlyObjects, bUsePortraitMode);
    SetObjectsEnabled(m_LandscapeOnlyObjects, !bUsePortraitMode);

    // Enable/disable modify camera script
    if (m_ModifyCameraScript != null) {
      // When the flag is false, the script is enabled only in landscape.
      m_ModifyCameraScript.enabled = m_ModifyCameraOnlyInPortriatMode ? 
        bUsePortraitMode : !bUsePortraitMode;
    }

    // Enable/disable UIAnchor script
    if (m_UIAnchorScript != null) {
      m_UIAnchorScript.enabled = m_UIAnchorOnlyInPortraitMode ? 
        bUsePortraitMode : !bUsePortraitMode;
    }
  }

  void SetObjectsEnabled(GameObject[] updateObjects, bool bEnable) {
    foreach (GameObject oObject in updateObjects) {
      if (oObject != null) {
        oObject.SetActive(bEnable);
      }
    }
  }
}
