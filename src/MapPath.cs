using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map's path: its points are its children, in order along the path.
/// </summary>
public class MapPath : MonoBehaviour
{
	public List<Transform> orderedTrans = new List<Transform>();

	/// <summary>
	/// Fills the list with the path's points in order; inactive points only with bIncludeInactive.
	/// </summary>
	public void CalcOrderedPoints(List<Transform> points, bool bIncludeInactive)
	{
		points.Clear();
		foreach (Transform point in transform)
			if (bIncludeInactive || point.gameObject.activeSelf)
				points.Add(point);
	}
}
