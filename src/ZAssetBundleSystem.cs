using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's asset bundles. A bundle is a folder of assets in the form Resources uses, under the folder that
/// the AssetBundleFolder setting names (from the persistent data path when relative); one set to fetch is
/// fetched once its folder is there. An asset is named by its bundle and its path inside: "bundle/asset".
/// </summary>
public class ZAssetBundleSystem
{
	static readonly HashSet<string> ms_Fetch = new HashSet<string>();

	public static void SetFetch(string bundleName, bool fetch)
	{
		if (fetch)
			ms_Fetch.Add(bundleName);
		else
			ms_Fetch.Remove(bundleName);
	}

	/// <summary>
	/// Takes a bundle's name or the name of an asset in it.
	/// </summary>
	public static bool IsFetched(string name)
	{
		string bundle = name.Split('/')[0];
		return ms_Fetch.Contains(bundle) && Directory.Exists(BundleFolder(bundle));
	}

	public static bool AllFetched()
	{
		return ms_Fetch.All(IsFetched);
	}

	/// <summary>
	/// The asset, or null while its bundle is not fetched or when it holds no such asset; bWarnIfMissing logs
	/// that.
	/// </summary>
	public static Object Get(string name, bool bWarnIfMissing)
	{
		int slash = name.IndexOf('/');
		Object asset = slash > 0 && IsFetched(name) ? Resources.LoadFrom(BundleFolder(name.Substring(0, slash)), name.Substring(slash + 1)) : null;
		if (asset == null && bWarnIfMissing)
			Debug.LogWarning("No fetched asset " + name);
		return asset;
	}

	static string BundleFolder(string bundle)
	{
		return Path.Combine(Application.persistentDataPath, Config.getValue<string>("AssetBundleFolder", "AssetBundles"), bundle);
	}
}
