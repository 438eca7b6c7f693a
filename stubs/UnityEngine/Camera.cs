// Stand-in for the Unity engine's Camera.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float farClipPlane { get; set; } = 1000f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float fieldOfView { get; set; } = 60f;

        // The first enabled camera on an active object.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera != null && camera.enabled && camera.gameObject.activeInHierarchy) return camera;
                }
                return null;
            }
        }
    }
}
