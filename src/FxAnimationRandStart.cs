/*
 * Enables the object's Animator after initalDelay plus a random wait of up to one second, so
 * animations begin at staggered times.
 */
using UnityEngine;
using System.Collections;

public class FxAnimationRandStart : MonoBehaviour
{
    public float initalDelay = 0;

    void Start()
    {
        StartCoroutine(WaitForRandTime());
    }

    IEnumerator WaitForRandTime()
    {
        yield return new WaitForSeconds(initalDelay);

        float wait = Random.Range(0.0f, 1.0f);
        yield return new WaitForSeconds(wait);
        // An object with no Animator still finishes both waits and then does nothing.
        if (GetComponent<Animator>() != null)
        {
            GetComponent<Animator>().enabled = true;
        }
    }
}
