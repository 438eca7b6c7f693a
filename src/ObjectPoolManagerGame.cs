/*
 * Builds a pool manager from every ObjectPoolGame found under this object and forwards lookups by
 * prefab or by pool name to it.
 */
using UnityEngine;

public class ObjectPoolManagerGame : MonoBehaviour
{
    private ZObjectPoolManager m_oManager;

    private void Awake() {
        // Passing true includes inactive children, so pools on disabled objects are also
        // registered.
        ObjectPoolGame[] aoPools = GetComponentsInChildren<ObjectPoolGame>( true );
        ZObjectPool[] aoZObjectPools = new ZObjectPool[ aoPools.Length ];

        for ( int nObjectPool = 0; nObjectPool < aoPools.Length; nObjectPool++ ) {
            aoZObjectPools[ nObjectPool ] = aoPools[ nObjectPool ].Pool;
        }

        m_oManager = new ZObjectPoolManager( aoZObjectPools );
    }

    public ZObjectPool FindPool( ZPoolObject oPrefab ) {
        // Depends on Awake having run, since m_oManager is only assigned there.
        return m_oManager.FindPool( oPrefab );
    }

    public ZObjectPool FindPool( string sPoolName ) {
        return m_oManager.FindPool( sPoolName );
    }
}
