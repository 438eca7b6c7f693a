using UnityEngine;

/// <summary>
/// The game's destroy: Unity's delayed destroy on game time, or on real time when the game's pause must not hold it.
/// </summary>
public static class ZDestroy
{
	public static void Destroy(GameObject obj, float delay = 0, bool ignorePause = false)
	{
		if (obj == null)
			return;
		if (ignorePause && delay > 0)
			obj.AddComponent<RealtimeDestroy>().m_Due = Time.realtimeSinceStartup + delay;
		else
			Object.Destroy(obj, delay);
	}

	class RealtimeDestroy : MonoBehaviour
	{
		public float m_Due;

		void Update()
		{
			if (Time.realtimeSinceStartup >= m_Due)
				Object.Destroy(gameObject);
		}
	}
}
