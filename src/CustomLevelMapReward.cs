/*
 * Chest marker on the map that holds a reward ID, an optional treasure prefab path and two visual
 * states. Enabling a state spawns its effect under this object and toggles its listed objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomLevelMapReward : MonoBehaviour
{
    [Serializable]
    public class State
    {
        public GameObject m_fx;
        public List<GameObject> m_enable;
        public List<GameObject> m_disable;
    }

    public string rewardID;
    public string treasurePrefab;
	public CustomLevelMapReward.State m_openState;
	public CustomLevelMapReward.State m_closedState;

	public void SetOpen(bool bEnable)
	{
		EnableState(m_openState, bEnable);
	}
	
	public void SetClosed(bool bEnable)
	{
        EnableState(m_closedState, bEnable);
	}

    void EnableState(State s, bool bEnable)
    {
        // Passing false changes nothing, so switching between open and closed depends entirely on
        // each state's enable and disable lists.
        if (bEnable)
        {
            if (s.m_fx)
            {
                Prefabber.Build(s.m_fx, transform);
            }

            foreach (GameObject enable in s.m_enable)
            {
                enable.SetActive(true);
            }

            foreach (GameObject disable in s.m_disable)
            {
                disable.SetActive(false);
            }
        }
    }
}
