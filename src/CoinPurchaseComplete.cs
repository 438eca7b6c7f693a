/*
 * Game event that carries one integer amount, fixed at construction.
 */
using UnityEngine;

public class CoinPurchaseComplete : ZGameEvent
{
    public int m_nAddAmount;
	
	public CoinPurchaseComplete(int nAddAmount)
	{
        m_nAddAmount = nAddAmount;
	}
}
