using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers for the game's motion and choices.
/// </summary>
public static class AIUtils
{
	/// <summary>
	/// Smooth start and stop over t in 0..1 (smoothstep).
	/// </summary>
	public static float EaseInOut(float t)
	{
		t = Mathf.Clamp01(t);
		return t * t * (3f - 2f * t);
	}

	/// <summary>
	/// A random element of the list; the default for an empty list.
	/// </summary>
	public static T RandomElement<T>(List<T> list)
	{
		if (list == null || list.Count == 0)
			return default(T);
		return list[Random.Range(0, list.Count)];
	}
}
