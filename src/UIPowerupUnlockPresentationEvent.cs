using UnityEngine;

/// <summary>
/// Event for unlocking powerup gift presentation
/// </summary>
public class UIPowerupUnlockPresentationEvent : ZGameEvent
{
	/// <summary>
	/// Steps of the unlock presentation; Start is pinned to zero and the rest follow in order.
	/// </summary>
	public enum types
	{
		Start = 0,
		PlayUnlockParticle,
		UnlockPowerup,
		End,
	}
	public types type;
	
	public UIPowerupUnlockPresentationEvent(types e)
	{
		type = e;
	}
}
