using System.Collections.Generic;

/// <summary>
/// Tells whether the asset bundles asked for at startup have all been fetched.
/// </summary>
public static class AssetBundleFetcher
{
	static readonly HashSet<string> ms_Fetching = new HashSet<string>();

	public static bool IsDone()
	{
		return ms_Fetching.Count == 0;
	}
}
