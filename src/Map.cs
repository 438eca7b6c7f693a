using UnityEngine;

/// <summary>
/// The map screen: its UI prefabs and its object pools, found by the prefab they build.
/// </summary>
public class Map : MonoBehaviour
{
	/// <summary>
	/// The map's UI prefabs, by their Resources paths.
	/// </summary>
	[System.Serializable]
	public class MapUI
	{
		public string m_DynamicMessagePopup;
	}

	public ObjectPoolManagerGame m_PoolManager;
	public MapUI m_UI = new MapUI();

	static Map ms_Instance;

	public static Map Get
	{
		get { return ms_Instance; }
	}

	void Awake()
	{
		ms_Instance = this;
	}

	void OnDestroy()
	{
		if (ms_Instance == this)
			ms_Instance = null;
	}

	/// <summary>
	/// The pool of the prefab's pooled object; null when it has none.
	/// </summary>
	public ZObjectPool FindPool(GameObject prefab)
	{
		ZPoolObject poolObject = prefab.GetComponent<ZPoolObject>();
		return poolObject != null ? m_PoolManager.FindPool(poolObject) : null;
	}
}
