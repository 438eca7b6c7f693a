/*
 * Fixed-capacity int buffer seeded with optional values. Add appends in order, and GetArray
 * returns the whole backing array, including zero slots not yet filled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class CIntArray {
  public CIntArray( int nCapacity, params int[] aParams ) {
    m_nSize = 0;
    m_aArray = new int[ nCapacity ];
    if ( aParams != null && aParams.Length > 0 ) { aParams.CopyTo( m_aArray, 0 ); m_nSize = aParams.Length; }
  }
  public void Add( int n ) {
    // Capacity never grows, so adding beyond it throws.
    m_aArray[ m_nSize ] = n;
    m_nSize++;
  }
  public int[] GetArray() { return ( m_aArray ); }
  int m_nSize;
	int[] m_aArray;
}
