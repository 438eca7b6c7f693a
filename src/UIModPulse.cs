/*
 * Replays the object's Animation at random intervals for as long as the object lives, or does
 * nothing if it has none.
 */
using UnityEngine;
using System.Collections;

public class UIModPulse : MonoBehaviour 
{
	public float minWait = 3.0f;
	public float maxWait = 10.0f;

	private void Start() 
	{
		StartCoroutine(crRandomPulse());
	}

	private IEnumerator crRandomPulse() 
	{
		Animation anim = GetComponent<Animation>();
		if (anim == null)
			yield break;
		
		while (true) 
		{
			// The delay is drawn again on each pass, so with the defaults each gap is between 3
			// and 10 seconds.
			yield return new WaitForSeconds(Random.Range(minWait, maxWait));
			anim.Play();
		}
	}
}
