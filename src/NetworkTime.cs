using System;

/// <summary>
/// The time of day for the game. No network clock reaches the game here, so the device's local clock stands for it.
/// </summary>
public class NetworkTime
{
	public static DateTime? localNow
	{
		get { return DateTime.Now; }
	}
}
