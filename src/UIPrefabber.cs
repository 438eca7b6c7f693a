using UnityEngine;

/// <summary>
/// Builds UI prefabs: with no parent given, under the UI's primary panel.
/// </summary>
public static class UIPrefabber
{
	public static GameObject Build(GameObject prefab, Transform parent)
	{
		if (parent == null && UIGlobal.instance != null && UIGlobal.instance.m_PrimaryUIPanel != null)
			parent = UIGlobal.instance.m_PrimaryUIPanel.transform;
		return Prefabber.Build(prefab, parent);
	}
}
