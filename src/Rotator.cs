/*
 * Spins the object about axis at speed degrees per second in local or world space; random makes
 * Start pick a speed between 0 and speed.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
	public Vector3 axis;

	public bool localAxis;

	public float speed;
	public bool random;

	void Awake() {
		useGUILayout = false;
	}
	void Start ()
	{
		if(random)
		{
            speed = Random.Range(0f, speed);
		}
	}

	void Update ()
	{
		if(localAxis)
		{
            transform.Rotate(axis, speed * Time.deltaTime, Space.Self);
		}
		else
		{
            transform.Rotate(axis, speed * Time.deltaTime, Space.World);
		}
		
	}
}
