/*
 * Scales a sprite or GameObject so that it spans a given number of puzzle grid cells. Cell size
 * comes from the Puzzle singleton's piece spacing, scaled by the puzzle's x scale. The sprite
 * overload reads the sprite's unscaled bounds and passes them to the GameObject overload. Start
 * fits to a single cell.
 */
using UnityEngine;

public class FitSpriteToPuzzleGridSpace : MonoBehaviour
{
	public enum FitMethod
	{
		LargestDim,
		Stretch
	}

	public SpriteRenderer m_SpriteRenderer;

	public FitSpriteToPuzzleGridSpace.FitMethod m_FitMethod;

	public bool m_PerformFitOnStart = true;

	private void Start()
	{
		if (this.m_PerformFitOnStart)
		{
			FitSpriteToPuzzleGridSpace.PerformScaleFit(this.m_SpriteRenderer, this.m_FitMethod, 1, 1);
		}
	}

	/// <summary>
	/// Returns silently when there is no renderer or no sprite.
	/// </summary>
	public static void PerformScaleFit(SpriteRenderer pSpriteRenderer, FitSpriteToPuzzleGridSpace.FitMethod eFitMethod, int nCellCountWidth, int nCellCountHeight)
	{
		if (pSpriteRenderer == null || pSpriteRenderer.sprite == null)
		{
			return;
		}
        Bounds bounds = pSpriteRenderer.sprite.bounds;
        float fLocalWidth = bounds.size.x;
        float fLocalHeight = bounds.size.y;
        FitSpriteToPuzzleGridSpace.PerformScaleFit(pSpriteRenderer.gameObject, fLocalWidth, fLocalHeight, eFitMethod, nCellCountWidth, nCellCountHeight);
	}

	public static void PerformScaleFit(GameObject go, float fLocalWidth, float fLocalHeight, FitSpriteToPuzzleGridSpace.FitMethod eFitMethod, int nCellCountWidth, int nCellCountHeight)
	{
		// Only the puzzle's x scale is applied, to both spacing axes.
		Vector3 pieceSpacing = Puzzle.get.m_PieceSpacing * Puzzle.get.transform.localScale.x;
		Transform transform = go.transform;
		float fWidth = fLocalWidth;
		float fHeight = fLocalHeight;
        // A rotation of about 90 or 270 degrees swaps the sprite's width and height.
        float z = Mathf.Abs(transform.localRotation.eulerAngles.z);
		bool bTurned = Mathf.Approximately(z, 90f) || Mathf.Approximately(z, 270f);
		if (bTurned)
		{
			float fTemp = fHeight;
			fHeight = fWidth;
			fWidth = fTemp;
		}
		float fScaleX = pieceSpacing.x * nCellCountWidth / fWidth;
		float fScaleY = pieceSpacing.y * nCellCountHeight / fHeight;
		Vector3 lossyScale = transform.lossyScale;
		if (eFitMethod != FitSpriteToPuzzleGridSpace.FitMethod.LargestDim)
		{
			// A turned sprite's x axis lies along the cells' height, and its y axis along their width.
			lossyScale.x = bTurned ? fScaleY : fScaleX;
			lossyScale.y = bTurned ? fScaleX : fScaleY;
		}
		else
		{
			// Using the smaller factor keeps the aspect ratio and fits inside the area. For
			// example, spacing 1x1, cells 2x1 and sprite 4x1 give factors 0.5 and 1, so 0.5 is
			// used.
			float fScale = Mathf.Min(fScaleX, fScaleY);
			lossyScale.x = fScale;
			lossyScale.y = fScale;
		}
		// Divides by the parent's world scale to turn world scale into local scale, so the
		// transform needs a parent.
		transform.localScale = new Vector3
		{
			x = transform.lossyScale.x * lossyScale.x / transform.parent.lossyScale.x,
			y = transform.lossyScale.y * lossyScale.y / transform.parent.lossyScale.y,
			z = transform.lossyScale.z * lossyScale.z / transform.parent.lossyScale.z
		};
	}
}
