/*
 * Event carrying a bomb GameObject and which of three lifecycle states it reached.
 */
using UnityEngine;

public class ColorBombAudioEvent : ZGameEvent
{
	public enum eStates
	{
		created,// 0
		triggered,
		disabled,
	}

	public ColorBombAudioEvent( GameObject bombObject, eStates bombState ) 
	{
		this.bombObject = bombObject;
		this.bombState = bombState;
	}

	public GameObject bombObject;
	public eStates bombState;
}
