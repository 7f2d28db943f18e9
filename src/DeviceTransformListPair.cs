/*
 * Serializable link from an IOSDeviceType value to an array of Transform points, editable in the
 * Inspector.
 */
using UnityEngine;

[System.Serializable]
public class DeviceTransformListPair
{
	public IOSDeviceType device;
	public Transform[] points;
}
