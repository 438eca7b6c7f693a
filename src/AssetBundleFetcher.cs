/// <summary>
/// Tells whether the asset bundles asked for have all been fetched.
/// </summary>
public static class AssetBundleFetcher
{
	public static bool IsDone()
	{
		return ZAssetBundleSystem.AllFetched();
	}
}
