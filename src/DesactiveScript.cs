/*
 * Switches its GameObject off as soon as the component awakes.
 */
using UnityEngine;

public class DesactiveScript : MonoBehaviour {
    void Awake()
    {
        useGUILayout = false;
        gameObject.SetActive(false);
    }
}
