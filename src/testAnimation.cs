using UnityEngine;

public class testAnimation : MonoBehaviour {
	
	public SGLabel label;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		 // Shows the last frame's duration every frame.
		 label.SetText (Time.deltaTime);
	}
}
