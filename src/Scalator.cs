/*
 * Pulses localScale between initScale and endScale without end: each leg is a V3Interpolator run
 * at speed, and when one ends Update swaps the endpoints and starts the next. The first leg, and
 * the one after Reset, goes from endScale to initScale.
 */
using UnityEngine;
using Interpolation;

public class Scalator : MonoBehaviour {
	public Functions.EaseType easeType;

	public float speed;
	public Vector3 initScale;
	public Vector3 endScale;
	
	private Vector3 currentInitScale;
	private Vector3 currentEndScale;
	
	private V3Interpolator vecInterpolator;
	
	public void Reset(){
		currentInitScale = endScale;
		currentEndScale = initScale;
		vecInterpolator.Init(ref currentInitScale, ref currentEndScale, speed, Functions.EaseType.LINEAR);
		// Init is given LINEAR; easeType is installed right after it.
		vecInterpolator.easingFunc = Functions.GetEaseFunction(easeType);
	}

	void Awake() {
		useGUILayout = false;
	}
	void Start ()
	{
		currentInitScale = endScale;
		currentEndScale = initScale;
		
		vecInterpolator = new V3Interpolator();
		vecInterpolator.Init(ref currentInitScale, ref currentEndScale, speed, Functions.EaseType.LINEAR);
		vecInterpolator.easingFunc = Functions.GetEaseFunction(easeType);
	}
	
	void Update ()
	{
		if(vecInterpolator.NotEnded)
		{
            transform.localScale = vecInterpolator.Update(Time.deltaTime);
		}
		else
		{
            // The frame that swaps leaves the scale untouched.
            Utils.Swap(ref currentInitScale, ref currentEndScale);
			vecInterpolator.Init(ref currentInitScale, ref currentEndScale, speed, Functions.EaseType.LINEAR);
			vecInterpolator.easingFunc = Functions.GetEaseFunction(easeType);
		}
		
	}
	
	public void SetInitScale() {
        transform.localScale = initScale;
	}
}
