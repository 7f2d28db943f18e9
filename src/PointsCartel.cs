/*
 * Floating damage label: setInfo stores a hit's damage and type and places the label one unit
 * above the enemy, init colours and shows the number and starts a timed upward drift, and
 * setAddInfo folds later hits into the same total. When the drift ends, the object is deactivated
 * and moved to the origin rather than destroyed, so it can be set up again.
 */
using UnityEngine;
using System.Collections;

public class PointsCartel : MonoBehaviour {
	/// <summary>
	/// Declaration order is the severity order that setAddInfo compares, so a label's type only
	/// ever rises.
	/// </summary>
	public enum TypePoints
	{
		NORMAL,
		CRITICAL,
		DEAD,
		DEAD_CRITICAL
	}
	private string number = "100";
	private TypePoints typePoints;
	private bool moving;
	private float acummulatedDamage;

	public float timeToDestroy;
	public float speed;
	public GameObject numChild;
	public GameObject skullShot;
	
	private TextMesh numChildTextMesh;

	void Awake(){
		useGUILayout = false;
		numChildTextMesh = numChild.GetComponent<TextMesh>();

	}

	public void setInfo(int number, Vector3 posEnemy, TypePoints type){
		skullShot.SetActive (false);
		this.number = number.SafeToString ();
		this.typePoints = type;
		this.acummulatedDamage = number;
		transform.position = new Vector3 (posEnemy.x, posEnemy.y + 1f, posEnemy.z);
	}

	public void setAddInfo(int number, TypePoints type){
		// Totals add up, so 100 followed by 50 shows "-150".
		this.acummulatedDamage += number;
		this.number = this.acummulatedDamage.SafeToString ();
		// A lower or equal type leaves colour and skull unchanged; for example, CRITICAL then
		// NORMAL stays red.
		if (type > this.typePoints) {
			this.typePoints = type;
			Color color = Color.white;
			if (this.typePoints == TypePoints.CRITICAL) {
				color = Color.red;
				skullShot.SetActive (true);
			} else if (this.typePoints == TypePoints.DEAD_CRITICAL) {
				color = new Color (37f / 255f, 188f / 255f, 81f / 255f);
				skullShot.SetActive (true);
			} else if (this.typePoints == TypePoints.DEAD) {
				color = new Color (37f / 255f, 188f / 255f, 81f / 255f);
			}
			numChild.renderer.material.color = color;
		}
		numChildTextMesh.text = "-" + this.number;
	}

	public void Update () {
		if (moving) {
			transform.Translate(0f, speed * Time.deltaTime, 0f);		
		}
	}

	public void init(){
		Color color = Color.white;
		if (typePoints == TypePoints.CRITICAL) {
			color = Color.red;
			skullShot.SetActive (true);
		} else if (typePoints == TypePoints.DEAD_CRITICAL) {
			color = new Color (37f/255f, 188f/255f, 81f/255f);
			skullShot.SetActive (true);
		} else if (typePoints == TypePoints.DEAD) {
			color = new Color (37f/255f, 188f/255f, 81f/255f);
		}
		number =  (this.acummulatedDamage).SafeToString ();
		numChildTextMesh.text = "-" + number;
		numChild.SetActive (true);
		numChild.renderer.material.color = color;
		StartCoroutine (animationMove(timeToDestroy));
	}

	IEnumerator animationMove(float time){
		moving = true;
		yield return new WaitForSeconds (time);
		gameObject.SetActive (false);
		transform.position = Vector3.zero;
	}

	void OnDestroy(){
		// Reading renderer.material gives this object its own material copy, so it is freed here.
		Destroy (numChild.renderer.material);
	}
}
