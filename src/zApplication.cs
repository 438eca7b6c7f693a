using UnityEngine;

/// <summary>
/// The application's own details.
/// </summary>
public class zApplication
{
	/// <summary>
	/// The version of this build, as the player settings give it.
	/// </summary>
	public static string getVersion()
	{
		return Application.version;
	}
}
