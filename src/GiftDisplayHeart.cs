/*
 * Plays a heart receive effect on collect and holds the waiting flag until the effect finishes.
 */
using UnityEngine;
using System.Collections;

public class GiftDisplayHeart : GiftDisplay 
{
	public UIHeartReceiveFX m_HeartReceiveFX;

	override public void DoCollectPresentation()
	{
		// With no effect assigned, the flag is never set, so callers don't wait.
		if( m_HeartReceiveFX == null )
			return;

		m_bWaitingForCollectPresentationDone = true;

		StartCoroutine( crReceiveFX() );
	}

	IEnumerator crReceiveFX()
	{
		yield return StartCoroutine( m_HeartReceiveFX.crDoPresentation( transform ) );

		m_bWaitingForCollectPresentationDone = false;
	}
}
