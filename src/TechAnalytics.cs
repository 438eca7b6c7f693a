/*
 * Calls the device-info and browser-info Send methods once, when this component wakes.
 */
using UnityEngine;
using Wellezo.Core.Util;

public class TechAnalytics : MonoBehaviour
{
	void Awake()
	{
		ZDeviceInfo.Send();
		ZBrowserInfo.Send();
	}
}
