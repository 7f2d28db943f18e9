/*
 * Flies a thrown object toward the object named Character each frame until it either hits the
 * character, dealing damage, or is touched, which launches it away and deactivates it a second
 * later. SetDamage with a position re-arms a deactivated object for another throw.
 */
using System.Collections;
using UnityEngine;

public class ThrowableObject : MonoBehaviour {
	
	public float speedMove;
	protected int damage;
	protected Transform t;
	protected Transform tCharacter;
	protected Vector3 initPos = Vector3.zero;
	protected bool touchThrowable;
	public GameObject indicator;
	public GameObject model;
	public GameObject impact;
	
	public int avoidThrowAudioIndex = 1;
	public int throwAudioIndex;
	
	protected SoundController soundController;


	void Awake(){
		useGUILayout = false;
	}
	
	protected virtual void Start(){
		t = GetComponent<Transform>();
		tCharacter = GameObject.Find("Character").transform;
		
		initPos = t.position;
		Vector3 dir = (tCharacter.position - t.position).normalized;
		
		soundController = GetComponent<SoundController>();
		
		PlayThrowObjectAudio();
		
		rotateObject(dir);
	}
	
	/// <summary>
	/// Moves speedMove units per second in world space; speedMove 5 at a 0.02 s frame moves 0.1
	/// units.
	/// </summary>
	public virtual void translateObject(Vector3 v){
		t.Translate(Time.deltaTime * speedMove * v, Space.World);
	}
	
	/// <summary>
	/// Ignores v and always faces the character's transform.
	/// </summary>
	public virtual void rotateObject(Vector3 v){
		t.LookAt(tCharacter);
	}
	
	protected virtual void Update(){
		if(!touchThrowable){
			MoveThrowable();
		}
	}
	
	/// <summary>
	/// Direction is recomputed every frame, so the object follows a moving character.
	/// </summary>
	public virtual void MoveThrowable(){
		Vector3 dir = (tCharacter.position - t.position).normalized;
		rotateObject(dir);
		translateObject(dir);
	}
	
	public virtual void SetDamage(int d){
		damage = d;
	}
	
	public virtual void SetDamage(int d, Vector3 pos){
		damage = d;
		touchThrowable = false;
		//THROW LOGIC ENABLE
		if(indicator != null){
			indicator.SetActive(true);
		}
		// Velocity is cleared only while the body is dynamic, before it is made kinematic again.
		if(!rigidbody.isKinematic){
			rigidbody.velocity = Vector3.zero;
		}
		rigidbody.isKinematic = true;
		collider.enabled = true;
		//MOVE OBJECT
		transform.position = pos;
		//data
		if(indicator != null && indicator.GetComponent<IndicatorAnimation>() != null){
			indicator.GetComponent<IndicatorAnimation>().Reset();
		}else if(indicator != null){
			indicator.SetActive(true);
		}
		if(model != null && model.GetComponent<MoveThrowable>() != null){
			model.GetComponent<MoveThrowable>().Reset();
		}
		//SOUND
		PlayThrowObjectAudio();
	}
	
	/// <summary>
	/// Disabling the collider stops further trigger hits, and the impulse of (-1, 2, 0) throws the
	/// now dynamic body up and back along x.
	/// </summary>
	public virtual void touched(){
		touchThrowable = true;
		if(indicator != null){
			indicator.SetActive(false);
		}
		collider.enabled = false;
		rigidbody.isKinematic = false;
		rigidbody.AddForce(new Vector3(-1.0f, 2.0f, 0), ForceMode.Impulse);
		PlayAvoidThrowableObjectAudio();
		StartCoroutine(DesactiveThis(1.0f));
	}

	protected void PlayThrowObjectAudio() {
		soundController.Play(throwAudioIndex);
	}

	protected void PlayAvoidThrowableObjectAudio() {
		soundController.Play(avoidThrowAudioIndex);
	}

	protected virtual IEnumerator DesactiveThis(float time){
		yield return new WaitForSeconds(time);
		soundController.Stop(throwAudioIndex);
		gameObject.SetActive(false);
	}

	public virtual void OnTriggerEnter(Collider collider) {
		// Only a collider named Character takes damage, and it must carry a CharacterIAController.
		if(Utils.SafeCompare(collider.name, "Character")){
			collider.GetComponent<CharacterIAController>().applyDamageToCharacter(damage);
			StartCoroutine(DesactiveThis(0));
		}
	}
}
