/*
 * Repeatedly waits a random time, then swaps ObjectA out for ObjectB for blinkTime seconds and
 * sets the animator's "blink" trigger if an animator is assigned.
 */
using System;
using System.Collections;
using UnityEngine;
public class FxRandomObjectToggle : MonoBehaviour
{
	public GameObject ObjectA;
	public GameObject ObjectB;
	public	Animator m_animator;
	public float minDelay = 1f;
	public float maxDelay = 5f;
	public float blinkTime = 0.2f;
	private void Start()
	{
		base.StartCoroutine(this.RandomDelayLoop());
	}
	public IEnumerator RandomDelayLoop()
	{
		// Both objects are checked once at the start; if either is missing, the coroutine ends
		// without toggling.
		if (this.ObjectA != null && this.ObjectB != null)
		{
			while (true)
			{
				float delay = UnityEngine.Random.Range(this.minDelay, this.maxDelay);
				yield return new WaitForSeconds(delay);
				this.ObjectA.SetActive(false);
				this.ObjectB.SetActive(true);
				if (m_animator != null)
					m_animator.SetTrigger("blink");
				// ObjectB stays visible for this long before the objects swap back.
				yield return new WaitForSeconds(this.blinkTime);
				this.ObjectA.SetActive(true);
				this.ObjectB.SetActive(false);
			}
		}
		yield break;
	}
}
