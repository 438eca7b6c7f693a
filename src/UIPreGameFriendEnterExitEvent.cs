/*
 * Carries no data; its type alone identifies the event.
 */
using UnityEngine;


public class UIPreGameFriendEnterExitEvent : ZGameEvent
{
}
