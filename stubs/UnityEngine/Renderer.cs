// Stand-in for the Unity engine's renderers, materials, textures, sprites and meshes.
using System.Collections.Generic;

namespace UnityEngine
{
    // The game reads sharedMaterial and writes material: one material stands behind both.
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get; set; }

        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class Sprite : Object
    {
        public Bounds bounds { get; set; }

        public static Sprite Create(Bounds bounds) { return new Sprite { bounds = bounds }; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    // Keeps every value it is given, per shader property name.
    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();

        public Texture mainTexture { get; set; }

        public void SetTextureScale(string name, Vector2 value) { m_scales[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { m_offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { Vector2 v; return m_offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
    }

    // The arrays are copied in and out, as Unity does.
    public sealed class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];
        private Color32[] m_colors32 = new Color32[0];

        public Mesh() { }

        internal Mesh(Mesh source)
        {
            name = source.name;
            m_vertices = (Vector3[])source.m_vertices.Clone();
            m_colors32 = (Color32[])source.m_colors32.Clone();
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set { m_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Color32[] colors32
        {
            get { return (Color32[])m_colors32.Clone(); }
            set { m_colors32 = value == null ? new Color32[0] : (Color32[])value.Clone(); }
        }
    }

    // Reading mesh gives this filter its own copy of the shared mesh once (a new empty mesh if none).
    public sealed class MeshFilter : Component
    {
        private Mesh m_mesh;
        private bool m_owned;

        public Mesh sharedMesh
        {
            get { return m_mesh; }
            set { m_mesh = value; m_owned = false; }
        }

        public Mesh mesh
        {
            get
            {
                if (!m_owned)
                {
                    m_mesh = m_mesh == null ? new Mesh() : new Mesh(m_mesh) { name = m_mesh.name + " Instance" };
                    m_owned = true;
                }
                return m_mesh;
            }
            set { m_mesh = value; m_owned = true; }
        }
    }
}
