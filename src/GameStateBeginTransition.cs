/*
 * Event holding the state being left and the state that comes next.
 */
using UnityEngine;

public class GameStateBeginTransition : ZGameEvent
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

	public GameStateBeginTransition(Game.eStates eEnding, Game.eStates eNext)
	{
		this.ending = eEnding;
		this.next = eNext;
	}
}
