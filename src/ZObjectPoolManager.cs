using System;

/// <summary>
/// Finds a pool among its pools by prefab or by name.
/// </summary>
public class ZObjectPoolManager
{
	readonly ZObjectPool[] m_Pools;

	public ZObjectPoolManager(ZObjectPool[] pools)
	{
		m_Pools = pools;
	}

	public ZObjectPool FindPool(ZPoolObject prefab)
	{
		return Array.Find(m_Pools, p => p != null && p.prefab == prefab);
	}

	public ZObjectPool FindPool(string name)
	{
		return Array.Find(m_Pools, p => p != null && p.name == name);
	}
}
