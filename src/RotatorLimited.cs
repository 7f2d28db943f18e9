/*
 * Slerps the rotation from its value at the last request to the Euler target angles at velocity
 * fractions per second; RotateTo replaces the target and AddRotation adds to it.
 */
using UnityEngine;

public class RotatorLimited : MonoBehaviour {
	public float velocity;
	public Vector3 angles;
	
	private Quaternion mInitRotation;
	private Quaternion mEndRotation;
	private Quaternion mCurrentRotation;
	
	/// <summary>
	/// Starting at 1 keeps Update idle until a rotation is requested.
	/// </summary>
	private float mfCurrentPerc = 1;

	public float Perc { get { return mfCurrentPerc; } }

	void Awake() {
		useGUILayout = false;
	}

	// Use this for initialization
	void Start () {
		mInitRotation = transform.rotation;
		mEndRotation = Quaternion.Euler( angles );
	}
	
	// Update is called once per frame
	void Update () {
		if (mfCurrentPerc < 1) {
			mfCurrentPerc += velocity * Time.deltaTime;
			// velocity 0.5 finishes in two seconds; Slerp clamps t, so an overshoot past 1 still
			// lands on the target.
			mCurrentRotation = Quaternion.Slerp(mInitRotation, mEndRotation, mfCurrentPerc);
			transform.rotation = mCurrentRotation;
		}
		else {
			mfCurrentPerc = 1;
		}
	}
	
	public void AddRotation( Vector3 newAngles) {
		mfCurrentPerc = 0;
		
		angles += newAngles;
		
		mInitRotation = transform.rotation;
		mEndRotation = Quaternion.Euler( angles );
	}
	public void RotateTo( Vector3 newAngles) {
		mfCurrentPerc = 0;
		
		angles = newAngles;
		
		mInitRotation = transform.rotation;
		mEndRotation = Quaternion.Euler( angles );
	}
}
