/*
 * Event that carries a single game state.
 */
using UnityEngine;

public class GameStateEvent : ZGameEvent
{
	public Game.eStates state
	{
		get;
		private set;
	}

	public GameStateEvent(Game.eStates eState)
	{
		this.state = eState;
	}
}
