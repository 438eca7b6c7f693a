using UnityEngine;

/// <summary>
/// A gummy character: its animation drives it, and its Animator's parameters tell what it is doing.
/// </summary>
public class GummyCharacter : MonoBehaviour
{
	public enum eParams
	{
		Eat,
	}

	public bool ParamGetBool(eParams param)
	{
		Animator animator = GetComponentInChildren<Animator>();
		return animator != null && animator.GetBool(param.ToString());
	}
}
