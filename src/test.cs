/*
 * Hides a sign image, then once the sign reports it is initialized, plays the showF animation on
 * this object a single time and shows the sign when the animation ends.
 */
using UnityEngine;

public class test : MonoBehaviour {

	SGAnimation myAnimation;
	public SGImage cartel;
	bool ok=false;
	

	// Use this for initialization
	void Start () {
		myAnimation = SGAnimation.GetAnimation(gameObject, "showF");
		cartel.Hide ();
		myAnimation.endAnimationAction=()=>{
			cartel.Show();
			for (int i = 0; i < 1000000; i++) {
				
			}
		};
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(cartel.properties.initialized && !ok)
		{
			myAnimation.PrepareAnimation ();
			myAnimation.PlayAnimation ();
			ok=true;
		}
	}
}
