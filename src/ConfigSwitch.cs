/*
 * Shows or hides its GameObject on Awake, keeping it active only when every listed config flag
 * matches its expected value.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigSwitch : MonoBehaviour {

	[SerializeField]
	public List<ConfigSet> m_KeyValuePairs;

	// Use this for initialization
	void Awake () {

		// An empty list leaves the object active.
		bool enableGameObject = true;

		foreach (var item in m_KeyValuePairs)
		{
			if (Config.getValue<bool>(item.m_Key, false) != item.m_IsSet)
			{
				enableGameObject = false;
				break;
			}
		}

		gameObject.SetActive(enableGameObject);
	}


	[System.Serializable]
	public class ConfigSet
	{
		public string m_Key;
		public bool m_IsSet;
	}
}
