/*
 * Empty ZGameEvent subtype; its type is the only data it carries.
 */
using UnityEngine;

public class LoadedLevelSetChanged : ZGameEvent
{
}
