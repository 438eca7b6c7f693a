using UnityEngine;

/// <summary>
/// The toggle of a power-up group that picks its gift type; the group only holds a reference to it.
/// </summary>
public class ToggleForType : MonoBehaviour
{
}
