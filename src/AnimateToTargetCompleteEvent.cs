using UnityEngine;

/// <summary>
/// Raised when a prop carried by an AnimateToTargetEvent arrives at its target.
/// </summary>
public class AnimateToTargetCompleteEvent : ZGameEvent
{
	public AnimateToTargetCompleteEvent(GameObject pProp)
	{
		prop = pProp;
	}

	public GameObject prop { get; private set; }
}
