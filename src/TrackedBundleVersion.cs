using UnityEngine;

/// <summary>
/// The bundle version that this build reports to the servers.
/// </summary>
public class TrackedBundleVersion
{
	public static string version
	{
		get { return Application.version; }
	}
}
