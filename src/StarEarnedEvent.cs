//an event to represent when the player has earned a star
public class StarEarnedEvent : ZGameEvent {
  /// <summary>
  /// Holds the star count carried by this earned-star notification.
  /// </summary>
  public StarEarnedEvent( int nStarCount ) { starCount = nStarCount; }
  public int starCount { get; private set; }
}
