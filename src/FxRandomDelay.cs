/*
 * After a random wait between minDelay and maxDelay, plays the particle system on Fx once.
 */
using System;
using System.Collections;
using UnityEngine;
public class FxRandomDelay : MonoBehaviour
{
	public GameObject Fx;
	public float minDelay = 10f;
	public float maxDelay = 30f;
	private void Start()
	{
		base.StartCoroutine(this.RandomDelayLoop());
	}
	public IEnumerator RandomDelayLoop()
	{
		float delay = UnityEngine.Random.Range(this.minDelay,this.maxDelay);
		yield return new WaitForSeconds(delay);
		// Plays only once; the coroutine then ends.
		this.Fx.GetComponent<ParticleSystem>().Play();
	}
}
