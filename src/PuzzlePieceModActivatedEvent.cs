using UnityEngine;

/// <summary>
/// Used to pass the BoardSpot which was activated when popping the PiecePuzzleMod. Name is probably a bit confusing, as it implies
///  it is telling when a PiecePuzzleMod has been activated, it doesn't. It says the PuzzlePiece with the PiecePuzzleMod was "popped".
/// We shouldn't need to identify the PiecePuzzleMod itself, as it can be queried from the PiecePuzzleMod that needs the notification,
/// using pm.EventSPawner.BestPuzzlePieceMod(). I'm passing both just to make it easier on myself to catch a faulty logic if there's a bug there...
/// </summary>
public class PuzzlePieceModActivatedEvent : ZGameEvent{
    /// <summary>
    /// The spot whose piece was popped, which is not necessarily an activation of the mod itself.
    /// </summary>
    public BoardSpot boardSpot {get; private set;}
    /// <summary>
    /// Only the mod type is carried; a listener still finds the mod instance on its own side, and
    /// this value lets it cross-check that lookup.
    /// </summary>
    public PuzzlePieceMod.eTypes mod{get;private set;}
    public PuzzlePieceModActivatedEvent(BoardSpot bs,PuzzlePieceMod.eTypes pm) {
        boardSpot = bs;
        mod = pm;
    }
}
