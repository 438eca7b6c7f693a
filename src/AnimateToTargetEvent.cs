using UnityEngine;

/// <summary>
/// Asks for a prop to fly from where it is to a target (the HUD, say); UIGameHUD carries it there.
/// </summary>
public class AnimateToTargetEvent : ZGameEvent
{
	public enum eAnimType
	{
		PuzzleToHUDAB_objectivespin,
	}

	/// <summary>
	/// With bReparent the prop flies under parent, keeping its place in the world.
	/// </summary>
	public AnimateToTargetEvent(GameObject pProp, Transform pFrom, Transform pTarget, Transform pParent, eAnimType eType, bool bReparent)
	{
		prop = pProp;
		from = pFrom;
		target = pTarget;
		parent = pParent;
		reparent = bReparent;
	}

	public GameObject prop { get; private set; }
	public Transform from { get; private set; }
	public Transform target { get; private set; }
	public Transform parent { get; private set; }
	public bool reparent { get; private set; }
}
