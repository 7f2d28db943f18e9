/*
 * Sets the camera's field of view once from the list entry indexed by the numeric value of the
 * detected iOS device type.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]

public class DeviceFovPair
{
    public float fov;
}

public class VariableFov : MonoBehaviour {
    public Camera cam;
    [SerializeField]
    public List<DeviceFovPair> iPhoneFovList = new List<DeviceFovPair>();
	void Awake() {
        useGUILayout = false;
    }

    void Start()
    {
        cam.fieldOfView = iPhoneFovList[(int)Device.GetIOSDeviceType()].fov;
    }
}
