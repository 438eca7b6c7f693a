using UnityEngine;

//an event to represent the conveyor belt starting or stopping
public class ConveyorBeltEvent : ZGameEvent  {
  /// <summary>
  /// True when the belt starts moving, false when it stops.
  /// </summary>
  public ConveyorBeltEvent( bool bMoving ) {
    moving = bMoving;
  }

  //state
  public bool moving { get; private set; }
}
