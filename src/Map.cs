using UnityEngine;

/// <summary>
/// The map screen.
/// </summary>
public partial class Map : MonoBehaviour
{
	static Map ms_Instance;

	public static Map Get
	{
		get { return ms_Instance; }
	}

	void Awake()
	{
		ms_Instance = this;
	}

	void OnDestroy()
	{
		if (ms_Instance == this)
			ms_Instance = null;
	}
}
