/// <summary>
/// Bundles board modifiers with a piece, its set data and the add-on tracker that the level data
/// returns for them. The constructor fills these from a weighted piece and optional set data, and
/// ReplacePiece later swaps in another piece's data or clears all four piece fields. Block and
/// honey edits assign the returned copy to boardMods.
/// </summary>
public class BoardModsAndPiece {

	public BoardModsAndPiece(PuzzlePieceSet.WeightedPiece wp, PieceSetData pieceSetData = null) {
		weightedPiece = wp;
		if (weightedPiece != null) {
			puzzlePiece = weightedPiece.puzzlePiece;
		}
		if (pieceSetData != null) {
			psd = pieceSetData;
			if (psd.pieceSetBase != null) {
				boardMods = psd.pieceSetBase.m_BoardMods;
			}
			aot = Puzzle.@get.puzzleLevelData.GetAddOn(puzzlePiece, psd);
		}
	}

	public PuzzlePieceSet.WeightedPiece weightedPiece { get; private set; }

	public PuzzlePiece puzzlePiece { get; private set; }

	public PieceSetData psd { get; private set; }

	public PuzzlePieceSet.BoardMods boardMods { get; private set; }

	public PuzzleLevelData.AddonTracker aot { get; private set; }

	public bool noPieceCreateAllowed {
		get {
			// For example, honey 1 still allows piece creation, but honey 2 or any block count
			// above zero prevents it.
			return null != boardMods && (boardMods.m_Block > 0 || boardMods.m_Honey > 1);
		}
	}

	public void ClearBlock() {
		// boardMods must be non-null here; it stays null when no set data or base was supplied.
		boardMods = boardMods.CloneClearBlock();
	}

	public void ForceHoneyValue(int honeyValue) {
		boardMods = boardMods.CloneForceHoneyValue(honeyValue);
	}

	public void ReplacePiece(PuzzlePiece pp) {
		if (null == pp || pp.IsDying) {
			puzzlePiece = null;
			weightedPiece = null;
			psd = null;
			aot = null;
		} else {
			puzzlePiece = pp.wp.puzzlePiece;
			weightedPiece = pp.wp;
			psd = pp.psd;
			aot = Puzzle.@get.puzzleLevelData.GetAddOn(puzzlePiece, psd);
		}
	}
}
