using UnityEngine;

//an event to check if there are any blocking cases to moving on to the next move
public class PuzzlePreEnableNextMoveCheckEvent : ZGameEvent  {
  public PuzzlePreEnableNextMoveCheckEvent() {
  }

  //check state
  public void Start() { cbBuild = true;  ++m_nActive; }
  public void Finish() { --m_nActive; }
  /// <summary>
  /// Extra Finish calls push the count below zero, and isDone then stays false.
  /// </summary>
  public bool isDone { get { return ( m_nActive == 0 ); } }

  public bool cbBuild { get; private set; }
  public void RequestBuild() { cbBuild = true; }

  //private
  int m_nActive = 0;
}
