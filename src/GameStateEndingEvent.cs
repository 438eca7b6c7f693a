/*
 * Event holding the state that is ending and the state that follows.
 */
using UnityEngine;

public class GameStateEndingEvent : ZGameEvent
{
	public Game.eStates ending
	{
		get;
		private set;
	}

	public Game.eStates next
	{
		get;
		private set;
	}

	public GameStateEndingEvent(Game.eStates eEnding, Game.eStates eNext)
	{
		this.ending = eEnding;
		this.next = eNext;
	}
}
