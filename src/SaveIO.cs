/*
 * Declares two empty types: a Unity component and a plain class.
 */
using UnityEngine;

public class CloudSaveData : MonoBehaviour
{
}

public class CloudSaveDataFileSerializer
{
}
