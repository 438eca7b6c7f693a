/*
 * Cycles through every tile of a grid-based texture at framesPerSecond by stepping the shared
 * material's offset, and wraps back to tile 0 after the last one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class AnimateTiledTexture : MonoBehaviour
{
    private int index = 0;
    public int columns = 2;
    public int rows = 2;
    public float framesPerSecond = 10f;

    void Start()
    {
        StartCoroutine(updateTiling());
        Vector2 size = new Vector2(1f / columns, 1f / rows);
        GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MainTex", size);
    }

    IEnumerator updateTiling()
    {
        while (true)
        {
            index++;

            if (index >= rows * columns)
            {
                index = 0;
            }

            // The x value is the fractional part of index divided by columns. For 2 columns, 2
            // rows and index 3, that gives x = 1.5 - 1 = 0.5 and y = 1 / 2 = 0.5.
            Vector2 offset = new Vector2((float)index / columns - (index / columns),
                                                      (index / columns) / (float)rows);
            GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);

            yield return new WaitForSeconds(1f / framesPerSecond);
        }
    }
}
