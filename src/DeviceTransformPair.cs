/*
 * Serializable per-device position, rotation and scale; scale defaults to one so unset entries
 * keep their size.
 */
using UnityEngine;

[System.Serializable]
public class DeviceTransformPair
{
	public IOSDeviceType device;
	public Vector3 position;
	public Vector3 rotation;
	public Vector3 scale = Vector3.one;
}
