/*
 * Loops sprite-sheet animations on this renderer's shared material by moving its texture offset
 * across a grid of columns by rows tiles. OnEnable starts one endless coroutine on the second idle
 * sequence. PlayAnim only swaps which frame array that coroutine reads. The coroutine picks up the
 * change at its next frame without resetting its position.
 */
using System.Collections;
using UnityEngine;

class AnimateChefFace : MonoBehaviour
{
    [System.Serializable]
    public class SpriteFrame
    {
        public int index;
        public float wait;
    }

    public enum eStates
    {
        Idle,
        Talk,
    }

    public SpriteFrame[] idleAnim1;
    public SpriteFrame[] idleAnim2;
    public SpriteFrame[] talkAnim1;
    public SpriteFrame[] talkAnim2;
    public SpriteFrame[] talkAnim3;

    private SpriteFrame[] m_currentAnim;

    public int columns = 2;
    public int rows = 4;

    void Start()
    {
        // With the defaults of 2 columns and 4 rows, the scale is (0.5, 0.25), so exactly one tile
        // fills the surface.
        Vector2 size = new Vector2(1f / columns, 1f / rows);
        GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MainTex", size);
    }

    void OnEnable()
    {
        m_currentAnim = idleAnim2;
        StartCoroutine(PlaySpriteAnim());
    }

    public void PlayAnim(eStates state)
    {
        switch(state)
        {
            case eStates.Idle:
                m_currentAnim = idleAnim2;
                break;
            case eStates.Talk:
                m_currentAnim = talkAnim3;
                break;
        }
    }

    void UpdateTileIndex(int index)
    {
        // Tiles are numbered row by row. With 2 columns and 4 rows, index 5 gives col 1 and row 2,
        // so the offset is (0.5, 0.5).
        int col = index % columns;
        int row = index / columns;

        float x = (float)col / columns;
        float y = (float)row / rows;

        Vector2 offset = new Vector2(x, y);
        GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);
    }

    IEnumerator PlaySpriteAnim()
    {
        int animIndex = 0;

        while (true)
        {
            // This check also catches the case where the animation was switched to a shorter
            // sequence partway through.
            if (animIndex >= m_currentAnim.Length)
            {
                animIndex = 0;
            }

            UpdateTileIndex(m_currentAnim[animIndex].index);

            yield return new WaitForSeconds(m_currentAnim[animIndex].wait);

            ++animIndex;
        } 
    }
}
