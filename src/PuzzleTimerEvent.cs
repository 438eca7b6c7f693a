using System.Linq;
using UnityEngine;

//an event to represent time in the current puzzle
public class PuzzleTimerEvent : ZGameEvent {
  public PuzzleTimerEvent( PuzzleLevel puzzleLevel ) {
    isTimedPuzzle = puzzleLevel.isTimed;
    // Untimed puzzles get int.MaxValue so they never time out; timed ones get at least 1 second,
    // which also keeps percentComplete from dividing by zero.
    AdjustTimeLimit( !isTimedPuzzle ? int.MaxValue : Mathf.Max( 1, puzzleLevel.m_TimeLimit ) );
  }
  
  public int timePlayed { get; private set; }    //how long the player has been in this puzzle
  public int timeLimit { get; private set; }    //the time limit of this puzzle
  public int timeBought { get; private set; }    //how much additional time has the player reqeusted

  //pause/resume
  public void BuyTime( int nSeconds ) {
    // Counts purchases, not seconds; the seconds themselves go into timeLimit.
    timeBought += 1;
    // Re-enables adds first, otherwise a limit frozen by DisableAdds would swallow the bought
    // seconds.
    disableAdds = false;
    AdjustTimeLimit( nSeconds );
  }
  public void AdjustTimeLimit( int nAdj ) { if ( !disableAdds ) { timeLimit += nAdj; ZEventSystem.Raise( this ); } }
  /// <summary>
  /// Each tick first uses up the resume delay; with a delay of 2, the next two ticks add no time
  /// played.
  /// </summary>
  public void IncTimePlayed() { if ( !pause ) { if ( --pauseResumeDelay < 0 ) { pauseResumeDelay = 0; timePlayed += 1; ZEventSystem.Raise( this ); } } }
  public void Pause() { pause = true; }
  public void PauseResume( int nResumeDelay = 0 ) { if ( pause ) { pauseResumeDelay = nResumeDelay; pause = false; } }
  /// <summary>
  /// Freezes the limit at the time already played, so timedOut becomes true once the timer is not
  /// paused.
  /// </summary>
  public void DisableAdds() { disableAdds = true; timeLimit = timePlayed; }

  //properties
  public bool timedOut { get { return !pause && ( timePlayed >= timeLimit ); } }
  public int timeLeft { get { return Mathf.Max( 0, timeLimit - timePlayed ); } }
  public float percentComplete { get { return Mathf.Clamp01( ( ( float )timePlayed ) / ( ( float )timeLimit ) ); } }
  public bool pause { get; private set; }
  public int pauseResumeDelay { get; private set; }
  public bool disableAdds { get; private set; }
  public bool isTimedPuzzle { get; private set; }
}
