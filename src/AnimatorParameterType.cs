/// <summary>
/// The kind of an Animator parameter that an animation signal sets.
/// </summary>
public enum AnimatorParameterType
{
	Float,
	Int,
	Bool,
	Trigger,
}
