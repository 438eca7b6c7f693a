/*
 * Temporarily overrides the main camera's far clip plane, near clip plane and field of view while
 * this component is enabled. It saves each replaced value in OnEnable and writes it back in
 * OnDisable, and a zero in either an override field or a saved field means that property is left
 * untouched.
 */
using UnityEngine;

public class CameraPropertyOverride : MonoBehaviour
{
    public float m_FarClipPlane;
    public float m_NearClipPlane;
    public float m_FieldOfView;

    private float oldFarClipPlane;
    private float oldNearClipPlane;
    private float oldFieldOfView;

    void OnEnable()
    {
        Camera cam = Camera.main;
        if (cam != null)
        {
            // Zero means no override, so only nonzero settings replace the camera value; for
            // example, an m_FieldOfView of 0 keeps the camera's current FOV.
            if (m_FarClipPlane != 0.0f)
            {
                oldFarClipPlane = cam.farClipPlane;
                cam.farClipPlane = m_FarClipPlane;
            }

            if (m_NearClipPlane != 0.0f)
            {
                oldNearClipPlane = cam.nearClipPlane;
                cam.nearClipPlane = m_NearClipPlane;
            }

            if (m_FieldOfView != 0.0f)
            {
                oldFieldOfView = cam.fieldOfView;
                cam.fieldOfView = m_FieldOfView;
            }
        }
    }

    void OnDisable()
    {
        Camera cam = Camera.main;
        if (cam != null)
        {
            // Only properties whose saved value is nonzero are restored, which matches OnEnable
            // saving only the properties it overrode.
            if (oldFarClipPlane != 0.0f)
            {
                cam.farClipPlane = oldFarClipPlane;
            }

            if (oldNearClipPlane != 0.0f)
            {
                cam.nearClipPlane = oldNearClipPlane;
            }

            if (oldFieldOfView != 0.0f)
            {
                cam.fieldOfView = oldFieldOfView;
            }
        }
    }
}
