/*
 * Shakes the camera: ShakeCamera vibrates the device and starts a coroutine, and for timeShake
 * seconds Update moves the camera to a random point within amplitudeShake of its start position,
 * then puts it back.
 */
using UnityEngine;
using System.Collections;

public class CameraFX : MonoBehaviour {
    
	public float timeShake = 0.5f;
	public float amplitudeShake = 0.075f;

	bool shaking = false;
	void Awake (){
		useGUILayout = false;
	}
	
	// Use this for initialization
	Vector3 initPos;
	void Start () {
		initPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		if(shaking && Time.timeScale > 0){
			Vector3 rnd = initPos + Random.insideUnitSphere * amplitudeShake;
			transform.position = rnd;
		}
	}
	
	IEnumerator Shake (float time){
		if(!shaking){
			shaking  = true;
			yield return new WaitForSeconds(time);
			transform.position = initPos;
			shaking = false;
		}else{
			// A call made while a shake is running does not extend it.
			yield return new WaitForSeconds(0);
		}
	}

	public void ShakeCamera(){
		StartCoroutine(Shake(timeShake));
		Handheld.Vibrate();
	}
}
