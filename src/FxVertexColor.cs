/*
 * Each frame, writes the single color field into every vertex colour of the target mesh, so
 * animating color tints the whole mesh at once.
 */
using UnityEngine;

public class FxVertexColor : MonoBehaviour
{
    public Color color;
    public MeshFilter mesh;
    public Animation animation;

    private Color32[] m_colors;

    void Start()
    {
        if (animation == null)
        {
            animation = GetComponent<Animation>();
        }

        if (mesh != null && mesh.mesh != null)
        {
            // The buffer is allocated once and reused every frame; it stays null when no mesh is
            // assigned, which turns Update into a no-op.
            m_colors = new Color32[mesh.mesh.vertices.Length];
        }
    }

    void Update()
    {
        if (mesh != null && mesh.gameObject.activeInHierarchy && m_colors != null)
        {
            for (int i = 0; i < m_colors.Length; i++)
            {
                m_colors[i] = color;
            }

            mesh.mesh.colors32 = m_colors;
        }
    }
}
