//an event to represent the end of the game round
public class PuzzleRoundOverEvent : ZGameEvent {
  /// <summary>
  /// Carries the finished puzzle to listeners of the round end.
  /// </summary>
  public PuzzleRoundOverEvent( Puzzle p ) 
  { puzzle = p; }
  public Puzzle puzzle {  get; private set;  }
}
