//an event to represent the beginning of the game round
public class PuzzleRoundStartEvent : ZGameEvent {
  /// <summary>
  /// Carries the level being started to listeners of the round start.
  /// </summary>
  public PuzzleRoundStartEvent( PuzzleLevel pl ) 
  { puzzleLevel = pl; }
  public PuzzleLevel puzzleLevel {  get; private set;  }
}
