using UnityEngine;

/// <summary>
/// While enabled, fits the camera on this object to the screen: the vertical field of view grows so that the
/// horizontal view the camera had at m_DesignAspect (width / height) still spans the screen. Disabling restores it.
/// </summary>
public class ModifyCamera : MonoBehaviour
{
	public float m_DesignAspect = 16f / 9f;

	Camera m_Camera;
	float m_OldFieldOfView;

	void OnEnable()
	{
		m_Camera = GetComponent<Camera>();
		if (m_Camera == null)
			return;
		m_OldFieldOfView = m_Camera.fieldOfView;
		float halfHeight = Mathf.Tan(m_OldFieldOfView * 0.5f * Mathf.Deg2Rad) * m_DesignAspect * Screen.height / Screen.width;
		m_Camera.fieldOfView = 2f * Mathf.Atan(halfHeight) * Mathf.Rad2Deg;
	}

	void OnDisable()
	{
		if (m_Camera != null)
			m_Camera.fieldOfView = m_OldFieldOfView;
	}
}
