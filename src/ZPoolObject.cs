using UnityEngine;

/// <summary>
/// An object a ZObjectPool hands out; it is free for the pool again once inactive.
/// </summary>
public class ZPoolObject : MonoBehaviour
{
	public void Release()
	{
		gameObject.SetActive(false);
	}
}
