/*
 * Applies a per-device position, Euler rotation and scale once in Start, choosing the entry by the
 * numeric value of the iOS device type, so the table order has to follow that enum.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]

public class DeviceTransformPair
{
    public Vector3 position;
    public Vector3 rotation;
    public Vector3 scale;
}

public class VariableTransform : MonoBehaviour
{
    public bool local;

    [SerializeField]
    public List<DeviceTransformPair> deviceTransformListTable = new List<DeviceTransformPair>();

	void Awake() {
        useGUILayout = false;
    }

    void Start()
    {
        DeviceTransformPair pair = deviceTransformListTable[(int)Device.GetIOSDeviceType()];

        if (local)
        {
            transform.localPosition = pair.position;
            transform.localRotation = Quaternion.Euler(pair.rotation);
            transform.localScale = pair.scale;
        }
        else
        {
            transform.position = pair.position;
            transform.rotation = Quaternion.Euler(pair.rotation);
            // Scale is set as localScale in both branches; only position and rotation switch with
            // local.
            transform.localScale = pair.scale;
        }
    }

}
