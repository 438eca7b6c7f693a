using UnityEngine;

/// <summary>
/// A piece on the board, drawn from a piece set.
/// </summary>
public class PuzzlePiece : MonoBehaviour
{
	public PuzzlePieceSet.WeightedPiece wp { get; private set; }
	public PieceSetData psd { get; private set; }
	public bool IsDying { get; private set; }

	public void Setup(PuzzlePieceSet.WeightedPiece weightedPiece, PieceSetData pieceSetData)
	{
		wp = weightedPiece;
		psd = pieceSetData;
	}

	/// <summary>
	/// The piece is on its way out: listeners hear it now and the object goes at the end of the frame.
	/// </summary>
	public void Die()
	{
		if (IsDying)
			return;
		IsDying = true;
		ZEventSystem.Raise(new PuzzlePieceWillDieEvent(this));
		Destroy(gameObject);
	}
}
