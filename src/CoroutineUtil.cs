/*
 * Provides a coroutine wait measured in real time, so it still finishes while Time.timeScale is
 * zero.
 */
using UnityEngine;
using System.Collections;


public static class CoroutineUtil
{
    //timeScaleの影響を実時間で受けるYield（時が止まらないYield）
    public static IEnumerator WaitRealtimeSeconds(float waitTime)   
    {
        float startTime = Time.realtimeSinceStartup;
        float endTime = startTime + waitTime;
        while(Time.realtimeSinceStartup < endTime)
            yield return null;
    }
}
