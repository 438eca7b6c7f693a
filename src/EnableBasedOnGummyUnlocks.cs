/*
 * Shows the objects tied to the gummy character unlocked at the "show thanks for sharing"
 * loading-screen level and hides all the others. If no entry matches, the first entry can be shown
 * as a fallback.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnableBasedOnGummyUnlocks : MonoBehaviour {
  [System.Serializable]
  public class ObjectToEnable {
    public GameObject m_Object;
    public int m_GummyNumber;
  }

  public List<ObjectToEnable> m_ObjectsToEnable;
  public bool m_EnableFirstByDefault = true;

  void Start() {
    int showThanksLevelIndex = GummyCharacterUnlock.instance.GetShowThanksForSharingLoadingScreenLevel();
    int gummyCharacterForShowThanksLevelIndex = (int)GummyCharacterUnlock.instance.GetUnlockedCharacter(showThanksLevelIndex);

    bool bAnyMatchingGummyFound = false;
    foreach (ObjectToEnable oObjectToEnable in m_ObjectsToEnable) {
      // Each entry is switched on or off. More than one entry can be active if several share the
      // matching number.
      UIGlobal.setActiveSafe(oObjectToEnable.m_Object, (gummyCharacterForShowThanksLevelIndex == oObjectToEnable.m_GummyNumber));
      bAnyMatchingGummyFound |= (gummyCharacterForShowThanksLevelIndex == oObjectToEnable.m_GummyNumber);
    }

    // enable first one by default
    if (m_EnableFirstByDefault && !bAnyMatchingGummyFound && m_ObjectsToEnable.Count > 0) {
      // This fallback applies only when the list is not empty, so indexing entry 0 is within
      // range.
      UIGlobal.setActiveSafe(m_ObjectsToEnable[0].m_Object, true);
    }
  }
}
