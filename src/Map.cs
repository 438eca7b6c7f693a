using UnityEngine;

/// <summary>
/// The map screen: its object pools, found by the prefab they build.
/// </summary>
public class Map : MonoBehaviour
{
	public ObjectPoolManagerGame m_PoolManager;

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
