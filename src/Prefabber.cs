using UnityEngine;

/// <summary>
/// Builds instances of prefabs into the scene and loads prefabs from Resources.
/// </summary>
public static class Prefabber
{
	/// <summary>
	/// An instance of the prefab under the parent, placed by the prefab's own local transform; with
	/// bResetTransform it sits at the parent's origin, unturned and unscaled.
	/// </summary>
	public static GameObject Build(GameObject prefab, Transform parent, bool bResetTransform = false)
	{
		if (prefab == null)
			return null;
		GameObject obj = Object.Instantiate(prefab, parent);
		if (bResetTransform)
		{
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;
		}
		return obj;
	}

	public static GameObject LoadGameObject(string path)
	{
		return Resources.Load(path) as GameObject;
	}
}
