using System.Collections;
using UnityEngine;

/// <summary>
/// The effect of receiving a heart: plays its effect at the target for its duration.
/// </summary>
public class UIHeartReceiveFX : MonoBehaviour
{
	public GameObject m_FXPrefab;
	public float m_Duration = 1f;

	public IEnumerator crDoPresentation(Transform target)
	{
		GameObject fx = Prefabber.Build(m_FXPrefab, target, true);
		yield return new WaitForSeconds(m_Duration);
		ZDestroy.Destroy(fx);
	}
}
