using UnityEngine;

public class soundTest : MonoBehaviour {

	SoundController[] controllers;

	// Use this for initialization
	void Start () {
		// Controllers are gathered once; ones added under this object later are not played.
		controllers=GetComponentsInChildren<SoundController>();
	}
	
	// Update is called once per frame
	void Update ()
	{		
		if (Input.GetKeyUp(KeyCode.A))
		{
			foreach (SoundController sound in controllers)
			{
				// Pressing A plays this clip on every child controller at once.
				sound.Play("Critico2");
			}
		}
	}
}
