/*
 * Component holding a GameEventData and an include-override flag, both set in the Inspector.
 */
using UnityEngine;

public class GameEventBuilder : MonoBehaviour
{
	public bool m_IncludeOverrideData = false;

	public GameEventData m_Data;
}
