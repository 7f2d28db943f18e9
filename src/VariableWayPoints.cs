/*
 * In Start, replaces the points of the required PathPoints component with the list for the current
 * iOS device type, indexed by the enum's numeric value.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]

public class DeviceTransformListPair
{
    public List<Vector3> points = new List<Vector3>();
}

[RequireComponent(typeof(PathPoints))]

public class VariableWayPoints : MonoBehaviour
{
    public PathPoints pathPoints;

    [SerializeField]
    public List<DeviceTransformListPair> deviceTransformListTable = new List<DeviceTransformListPair>();

    void Awake() {
        useGUILayout = false;
    }

    void Start()
    {
        pathPoints = GetComponent<PathPoints>();
        // The list object itself is assigned, not its elements.
        pathPoints.points = deviceTransformListTable[(int)Device.GetIOSDeviceType()].points;
    }
}
