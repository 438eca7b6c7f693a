using UnityEngine;

/// <summary>
/// A modifier on a board spot or piece (block, honey, jelly), as its prefab's component.
/// </summary>
public class PuzzlePieceMod : MonoBehaviour
{
	public enum eTypes
	{
		Block,
		Honey,
		Jelly,
	}
}
