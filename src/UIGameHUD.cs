using System.Collections;
using UnityEngine;

/// <summary>
/// The puzzle's HUD. It carries the props that AnimateToTargetEvent sends flying (spinning, easing in and out)
/// and raises AnimateToTargetCompleteEvent for each on arrival.
/// </summary>
public class UIGameHUD : MonoBehaviour
{
	public Transform m_ObjectiveTarget;
	public float m_FlyTime = 0.75f;

	static UIGameHUD ms_Instance;

	public static UIGameHUD get
	{
		get { return ms_Instance; }
	}

	void Awake()
	{
		ms_Instance = this;
	}

	void OnDestroy()
	{
		if (ms_Instance == this)
			ms_Instance = null;
	}

	void OnEnable()
	{
		ZEventSystem.AddListener<AnimateToTargetEvent>(OnAnimateToTargetEvent);
	}

	void OnDisable()
	{
		ZEventSystem.RemoveListener<AnimateToTargetEvent>(OnAnimateToTargetEvent);
	}

	void OnAnimateToTargetEvent(AnimateToTargetEvent e)
	{
		if (e.prop != null && e.target != null)
			StartCoroutine(crAnimateToTarget(e));
	}

	IEnumerator crAnimateToTarget(AnimateToTargetEvent e)
	{
		Transform prop = e.prop.transform;
		if (e.reparent && e.parent != null)
			prop.SetParent(e.parent, true);
		Vector3 vStart = e.from != null ? e.from.position : prop.position;
		Quaternion qStart = prop.localRotation;
		for (float fTime = 0; fTime < m_FlyTime; fTime += Time.deltaTime)
		{
			// A prop destroyed on the way never arrives.
			if (prop == null || e.target == null)
				yield break;
			float fDelta = AIUtils.EaseInOut(fTime / m_FlyTime);
			prop.position = Vector3.Lerp(vStart, e.target.position, fDelta);
			prop.localRotation = qStart * Quaternion.AngleAxis(360f * fDelta, Vector3.forward);
			yield return null;
		}
		if (prop == null || e.target == null)
			yield break;
		prop.position = e.target.position;
		prop.localRotation = qStart;
		ZEventSystem.Raise(new AnimateToTargetCompleteEvent(e.prop));
	}
}
