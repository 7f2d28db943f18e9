/*
 * Serializable pair linking an IOSDeviceType value to a field-of-view value, editable in the
 * Inspector.
 */
using UnityEngine;

[System.Serializable]
public class DeviceFovPair
{
	public IOSDeviceType device;
	public float fov;
}
