using UnityEngine;

/// <summary>
/// A gummy character: its animation drives it, and its Animator's parameters tell what it is doing.
/// </summary>
public class GummyCharacter : MonoBehaviour
{
	/// <summary>
	/// The gummy characters by their number; none is no character.
	/// </summary>
	public enum eCharacter
	{
		none = -1,
		Gummy1 = 1,
		Gummy2,
		Gummy3,
	}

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
