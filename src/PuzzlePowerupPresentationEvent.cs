//event to tell any listeners when higher-level part of a powerup's presentation is starting
public class PuzzlePowerupPresentationEvent : ZGameEvent {

  /// <summary>
  /// Stages of a powerup's presentation that listeners can react to; only one stage exists.
  /// </summary>
  public enum types {
    PowerupIndividualPregameStart,
  }
  
  public PuzzlePowerupPresentationEvent( types e, Powerup p ) 
  { type = e; powerup = p; }
  public types type { get; private set; }
  public Powerup powerup { get; private set; }
}
