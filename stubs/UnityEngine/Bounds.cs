// Stand-in for the Unity engine's Bounds: only the size is kept, as only it is read.
namespace UnityEngine
{
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.size = size; }

        public Vector3 size { get; set; }
    }
}
