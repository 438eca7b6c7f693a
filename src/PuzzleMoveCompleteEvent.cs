//an event to represent that the current move has finished and all that remains is song and dance..
public class PuzzleMoveCompleteEvent : ZGameEvent {
  /// <summary>
  /// Multiplier starts at 1 so adjustments compound from a neutral value.
  /// </summary>
  public PuzzleMoveCompleteEvent( int nChainLength, bool bQualifiedChain ) {
    chainLength = nChainLength;
    chainQualified = bQualifiedChain;
    specialMultiplier = 1;
  }

  //chain stats
  public int chainLength { get; private set; }    //Length of the chain the player dropped
  public bool chainQualified { get; private set; }

  //score
  public int moveTotalScore { get; private set; }
  public int chainScore { get; private set; }
  /// <summary>
  /// Score added after SetChainScore captured the chain portion.
  /// </summary>
  public int postScore { get { return ( moveTotalScore - chainScore ); } }
  public float specialMultiplier { get; private set; }
  /// <summary>
  /// Adjustments compound; 0.5 then 0.5 gives 1 * 1.5 * 1.5 = 2.25.
  /// </summary>
  public void AdjustSpecialMultiplier( float fAdjust ) { specialMultiplier *= ( 1 + fAdjust ); }
  public void SetChainScore() { chainScore = moveTotalScore; }
  public void AddScore( int nScore ) { moveTotalScore += nScore; }
}
