/*
 * Shows a health bar above a target transform, turned toward the main camera and hidden until the
 * first SetLifeBar call reveals its children. Each call scales the green bar to health /
 * maxHealth.
 */
using UnityEngine;
using System.Collections;

public class LifeBar : MonoBehaviour {
	public GameObject greenBar;
	
	public float timeToDisable = 2f;
	
	private float initScaleGreenBar;
	private float initPositionGrenBar;
	
	public Transform targetPosition;
	private Transform target;
	
	private Transform thisTransform;
	
	private bool initDamage = false;
	
	void Awake() {
		useGUILayout = false;
	}
	
	void Start () {
		
		if(Camera.main != null){
			target = Camera.main.transform;
		}
		// Full-health width, the base for every rescale.
		initScaleGreenBar = greenBar.transform.localScale.x;
		
		thisTransform= transform;
		foreach (var item in thisTransform) {
			Transform t = (Transform) item;
			t.gameObject.SetActive(false);
		}
		
	}
	
	void Update () {
		if(target!=null){
			// Only runs when a main camera existed at Start; the bar sits 1.25 units above the
			// target.
			thisTransform.position = new Vector3(targetPosition.position.x ,targetPosition.position.y+1.25f , targetPosition.position.z);
			thisTransform.LookAt(target,Vector3.up); 
		}
	}
	
	public void SetLifeBar(float health, float maxHealth)
	{
		if(!initDamage){
			initDamage = true;
			foreach (var item in thisTransform) {
				Transform t = (Transform) item;
				t.gameObject.SetActive(true);
			}
		}
		SetLifeBarState (health / maxHealth);
	}

	public void SetLifeBarState(float fScale)
	{
		if (fScale > 0) {
			gameObject.SetActive(true);		
			// use this for linear decrease
			greenBar.transform.localScale = new Vector3 (initScaleGreenBar * fScale, greenBar.transform.localScale.y, greenBar.transform.localScale.z);		
			// With initial scale 2 and fraction 0.5, the scale becomes 1 and the x offset 0.5.
			greenBar.transform.localPosition = new Vector3((1 - fScale) * 0.5f * initScaleGreenBar , 0, greenBar.transform.localPosition.z);
		}
		else{
			// A fraction of zero or below, or NaN from maxHealth 0, resets the bar to scale 1 and
			// hides the whole object.
			greenBar.transform.localScale = new Vector3(1 , greenBar.transform.localScale.y, greenBar.transform.localScale.z);
		
			greenBar.transform.localPosition = new Vector3(0 , 0, greenBar.transform.localPosition.z);
			gameObject.SetActive(false);
		}
	}
	
	IEnumerator Disable(float f)
	{
		yield return new WaitForSeconds (f);		
		gameObject.SetActive(false);
	}
}
