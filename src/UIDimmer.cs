using EventSystem = ZEventSystem;
using UnityEngine;

public class DimmerAdded : ZGameEvent { }
public class DimmerRemoved : ZGameEvent { }
/// <summary>
/// Carries the dimmer that was disabled so listeners can tell which one it was.
/// </summary>
public class DimmerDisabled : ZGameEvent
{
  public UIDimmer disabledDimmer;

  public DimmerDisabled( UIDimmer disabledDimmer )
  {
    this.disabledDimmer = disabledDimmer;
  }
}

/// <summary>
/// A dimmer behind popups: it tells the UI when it is added, disabled and removed.
/// </summary>
public class UIDimmer : MonoBehaviour
{
  void OnEnable()
  {
    EventSystem.Raise( new DimmerAdded() );
  }

  void OnDisable()
  {
    EventSystem.Raise( new DimmerDisabled( this ) );
  }

  void OnDestroy()
  {
    EventSystem.Raise( new DimmerRemoved() );
  }
}
