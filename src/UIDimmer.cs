using EventSystem = ZEventSystem;
using DataSystem = ZDataSystem;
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
