using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's events, one per GameEventBuilder in the scene. The available event is the first that has not
/// ended; entering the map makes it the active one.
/// </summary>
public class GameEventManager : MonoBehaviour
{
	static GameEventManager ms_Instance;

	readonly List<GameEvent> m_Events = new List<GameEvent>();

	/// <summary>
	/// The scene's manager, made on first use when the scene holds none.
	/// </summary>
	public static GameEventManager get
	{
		get
		{
			if (ms_Instance == null)
				new GameObject("GameEventManager").AddComponent<GameEventManager>();
			return ms_Instance;
		}
	}

	public GameEvent availableEvent
	{
		get { return m_Events.Find(e => DateTime.UtcNow < e.m_Data.m_EndDate); }
	}

	public GameEvent activeEvent
	{
		get;
		private set;
	}

	void Awake()
	{
		ms_Instance = this;
		foreach (GameEventBuilder builder in FindObjectsOfType<GameEventBuilder>())
			m_Events.Add(new GameEvent(builder.m_Data, builder.GetComponent<CustomRewards>()));
	}

	void OnEnable()
	{
		ZEventSystem.AddListener<EnterMapEvent>(OnEnterMapEvent);
	}

	void OnDisable()
	{
		ZEventSystem.RemoveListener<EnterMapEvent>(OnEnterMapEvent);
	}

	void OnDestroy()
	{
		if (ms_Instance == this)
			ms_Instance = null;
	}

	void OnEnterMapEvent(EnterMapEvent e)
	{
		activeEvent = availableEvent;
	}
}
