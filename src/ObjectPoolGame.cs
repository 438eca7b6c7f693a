/*
 * Holds inspector settings for an object pool and builds one ZObjectPool from them, parented to
 * this object's transform. Awake and the Pool getter share the guarded field, so the pool is built
 * once. OnValidate keeps the settings in range.
 */
using UnityEngine;

public class ObjectPoolGame : MonoBehaviour
{
    [SerializeField]
    [Tooltip("An optional name for this pool.  Can be used to retrieve the pool later.")]
    private string m_PoolName;

    [SerializeField]
    [Tooltip("The prefab that will be instantiated by this pool.")]
    private ZPoolObject m_Prefab;

    [SerializeField]
    [Tooltip("The initial size of this pool.  Cannot be greater than Capacity, unless Capacity is zero.")]
    private int m_InitialSize;

    [SerializeField]
    [Tooltip("The maximum size of this pool.  If zero, the maximum size is unbounded.")]
    private int m_Capacity;

    [SerializeField]
    [Tooltip("Enables additional functionality to test the pool while in edit mode.")]
    private bool m_ExecuteInEditMode;

    public string Name { get { return m_PoolName; } }
    public ZPoolObject Prefab { get { return m_Prefab; } }
    public int InitialSize { get { return m_InitialSize; } }
    public int Capacity { get { return m_Capacity; } }
    public bool EnableInEditMode { get { return m_ExecuteInEditMode; } }
    private ZObjectPool m_Pool;
    // Built at first use if this pool has not woken yet, so a manager that wakes first, or a pool on an
    // inactive child, still finds it.
    public ZObjectPool Pool { get { if (m_Pool == null) Awake(); return m_Pool; } }

    private void Awake()
    {
        // Skips building when the Pool getter already did, so Unity's own Awake call does not
        // replace that pool.
        if (m_Pool == null)
            m_Pool = new ZObjectPool(m_PoolName, m_Prefab, transform, m_InitialSize, m_Capacity);
    }

    private void OnValidate()
    {
        m_Capacity = Mathf.Max(0, m_Capacity);
        // With capacity zero the upper bound is the size itself, so only negatives change. For
        // example, size 8 with capacity 5 becomes 5.
        m_InitialSize = Mathf.Clamp(m_InitialSize, 0, m_Capacity <= 0 ? m_InitialSize : m_Capacity);
    }

}
