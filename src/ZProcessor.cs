using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the registered processes once a frame, from a host object made on the first Register.
/// </summary>
public class ZProcessor : MonoBehaviour
{
	static ZProcessor ms_Instance;

	List<Action> m_Processes = new List<Action>();

	/// <summary>
	/// A process already registered is not added again.
	/// </summary>
	public static void Register(Action process)
	{
		if (!ms_Instance)
			ms_Instance = new GameObject("ZProcessor").AddComponent<ZProcessor>();
		if (!ms_Instance.m_Processes.Contains(process))
			ms_Instance.m_Processes.Add(process);
	}

	void Update()
	{
		foreach (Action process in m_Processes.ToArray())
			process();
	}
}
