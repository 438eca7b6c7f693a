using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A level button on the map, taken from a pool: its number, stars, level type look and locked, fx or unlocked
/// look. A tap raises its button's message with the level. Unless told otherwise it goes back to the pool when
/// the loaded level set changes.
/// </summary>
public class MapNode : ZPoolObject
{
	public enum eState
	{
		locked,
		fx,
		unlocked,
	}

	public UIButtonZ m_Button;
	public UILabel m_Label;
	public List<GameObject> m_Stars = new List<GameObject>();
	public List<GameObject> m_TypeLooks = new List<GameObject>();
	public List<GameObject> m_StateLooks = new List<GameObject>();
	public GameObject m_CurrentMarker;
	public GameObject m_Highlight;

	bool m_IgnoreEvents;

	void OnEnable()
	{
		ZEventSystem.AddListener<LoadedLevelSetChanged>(OnLoadedLevelSetChanged);
	}

	void OnDisable()
	{
		ZEventSystem.RemoveListener<LoadedLevelSetChanged>(OnLoadedLevelSetChanged);
	}

	public void DisableUpdateFromEvents(bool disable)
	{
		m_IgnoreEvents = disable;
	}

	public void Set(int level, CustomLevelInfo.eLevelType type, bool bCurrent, bool bHighlight, bool locked, int stars)
	{
		m_Button.m_IntData = level;
		UIGlobal.setLabelTextSafe(m_Label, (level + 1).ToString());
		Show(m_Stars, 0, stars);
		Show(m_TypeLooks, (int)type, (int)type + 1);
		UIGlobal.setActiveSafe(m_CurrentMarker, bCurrent);
		UIGlobal.setActiveSafe(m_Highlight, bHighlight);
		SetState(locked ? eState.locked : eState.unlocked);
	}

	public void SetState(eState state)
	{
		Show(m_StateLooks, (int)state, (int)state + 1);
	}

	/// <summary>
	/// Shows the looks from first up to end, and hides the others.
	/// </summary>
	static void Show(List<GameObject> looks, int first, int end)
	{
		for (int i = 0; i < looks.Count; i++)
			looks[i].SetActive(i >= first && i < end);
	}

	void OnLoadedLevelSetChanged(LoadedLevelSetChanged e)
	{
		if (!m_IgnoreEvents)
			Release();
	}
}
