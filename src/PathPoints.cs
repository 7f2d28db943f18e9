using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The points of a path, e.g. the camera stops in front of each shop. VariableWayPoints fills the
/// list with the one for the running device.
/// </summary>
public class PathPoints : MonoBehaviour
{
	public List<Vector3> points = new List<Vector3>();

	void Awake()
	{
		useGUILayout = false;
	}

	public Vector3 GetPosition(int index)
	{
		return points[index];
	}
}
