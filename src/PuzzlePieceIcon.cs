/*
 * Unity component whose only state is one public GameObject prefab reference.
 */
using UnityEngine;

public class PuzzlePieceIcon : MonoBehaviour {
	public GameObject m_IconPrefab;
}
