/// <summary>
/// Where a user value is kept: on this device only, or on this device and in the player's record on the game
/// server.
/// </summary>
public enum UserDataStore
{
	Local,
	LocalAndServer,
}
