using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances of one prefab under a parent, made ahead and handed out again once released (inactive). The pool
/// grows up to its capacity; a capacity of zero sets no limit.
/// </summary>
public class ZObjectPool
{
	public readonly string name;
	public readonly ZPoolObject prefab;

	readonly Transform m_Parent;
	readonly int m_Capacity;
	readonly List<ZPoolObject> m_Objects = new List<ZPoolObject>();

	public ZObjectPool(string name, ZPoolObject prefab, Transform parent, int initialSize, int capacity)
	{
		this.name = name;
		this.prefab = prefab;
		m_Parent = parent;
		m_Capacity = capacity;
		for (int i = 0; i < initialSize; i++)
			Create().gameObject.SetActive(false);
	}

	/// <summary>
	/// A free instance, active; null when all are out and the pool is full.
	/// </summary>
	public ZPoolObject Acquire()
	{
		m_Objects.RemoveAll(o => o == null);
		ZPoolObject obj = m_Objects.Find(o => !o.gameObject.activeSelf);
		if (obj != null)
		{
			obj.gameObject.SetActive(true);
			return obj;
		}
		return m_Capacity <= 0 || m_Objects.Count < m_Capacity ? Create() : null;
	}

	ZPoolObject Create()
	{
		ZPoolObject obj = Object.Instantiate(prefab, m_Parent);
		m_Objects.Add(obj);
		return obj;
	}
}
