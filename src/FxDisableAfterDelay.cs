/*
 * Deactivates its own GameObject delay seconds after Start, counted in scaled game time.
 */
using UnityEngine;
using System.Collections;

public class FxDisableAfterDelay : MonoBehaviour
{
    public float delay;

    void Start()
    {
        StartCoroutine(WaitForDelay());
    }

    IEnumerator WaitForDelay()
    {
        yield return new WaitForSeconds(delay);
        gameObject.SetActive(false);
    }
}
