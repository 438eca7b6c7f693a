/*
 * Enables one group of scene objects and disables the other, once in Start, depending on whether
 * the current user has the golden heart active.
 */
using UnityEngine;

public class UIGoldenHeartEnable : MonoBehaviour
{
    public GameObject[] m_EnableWhenGoldenHeartOff;
    public GameObject[] m_EnableWhenGoldenHeartOn;

    void Start()
    {
        // Read only once, so later changes to the golden heart state leave these objects
        // unchanged.
        bool isActive = zFriendFlixUser.isGoldenHeartActive(zCurrentUser.instance);
        SetGameObjectsEnabled(m_EnableWhenGoldenHeartOn, isActive);
        SetGameObjectsEnabled(m_EnableWhenGoldenHeartOff, !isActive);
    }

    static void SetGameObjectsEnabled(GameObject[] gameObjects, bool bEnable)
    {
        foreach (var gameObject in gameObjects)
            UIGlobal.setActiveSafe(gameObject, bEnable);
    }
}
