using UnityEngine;

/// <summary>
/// Builds its gummy character under itself once it starts.
/// </summary>
public class GummyCharacterBuilder : MonoBehaviour
{
	public GameObject m_CharacterPrefab;

	public GummyCharacter gummyCharacter { get; private set; }

	void Start()
	{
		GameObject obj = Prefabber.Build(m_CharacterPrefab, transform, true);
		if (obj != null)
			gummyCharacter = obj.GetComponentInChildren<GummyCharacter>();
	}
}
