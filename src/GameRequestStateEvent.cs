/*
 * Event asking for a switch to a game state, with a fallback state that defaults to map.
 */
using UnityEngine;

public class GameRequestStateEvent : ZGameEvent
{
	public Game.eStates requestState
	{
		get;
		private set;
	}

	public Game.eStates fallback
	{
		get;
		private set;
	}

	public GameRequestStateEvent(Game.eStates eState, Game.eStates fallbackState = Game.eStates.map)
	{
		this.requestState = eState;
		this.fallback = fallbackState;
	}
}
