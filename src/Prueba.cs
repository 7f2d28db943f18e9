using UnityEngine;

public class Prueba : MonoBehaviour {
	private ParticleSystem ps;
	
	// Used to initialize variables value.
	private void Awake ()
	{
		useGUILayout = false;
	}

	// Use this for initialization
	void Start () {
		ps = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		// Key A recolours the particles red and plays them; the other keys do nothing.
		if (Input.GetKeyDown(KeyCode.A)) {
			ps.startColor = Color.red;
			ps.Play();
		} else if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.Z)) {
		}
	}
}
