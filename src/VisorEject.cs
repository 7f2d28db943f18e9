/*
 * Detaches a visor from its parent and throws it with physics. After timeDestroy seconds, or at
 * once through ForceDestroy, it restores its saved local pose under the old parent and deactivates
 * it so it can be ejected again.
 */
using UnityEngine;
using System.Collections;

public class VisorEject : MonoBehaviour {
	
	public Vector3 forceEject = new Vector3(2.0f, 6.0f, -2.5f);
	public Vector3 forceTorque = new Vector3(-2.0f, -3.5f, 4.0f);
	public PhysicMaterial pMaterial;
	public float timeDestroy = 2;
	
	private Transform thisParent;
	private Transform thisTransform;
	private Rigidbody thisRigidbody;
	private Vector3 localPositionSave = Vector3.zero;
	private Quaternion localRotationSave = Quaternion.identity;
	
	private bool ejected = false;
	
	/// <summary>
	/// The local pose is captured once here and restored after every eject.
	/// </summary>
	void Awake() {
		useGUILayout = false;
		
		thisTransform = transform;
		thisRigidbody = rigidbody;
		localPositionSave = transform.localPosition;
		localRotationSave = transform.localRotation;
	}
	
	public void Init(){
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Does nothing unless the visor is active and ejected; deactivating it also stops a pending
	/// DestroyThis coroutine.
	/// </summary>
	public void ForceDestroy() {
		if(gameObject.activeSelf && ejected){
			thisRigidbody.useGravity = false;
			thisRigidbody.velocity = Vector3.zero;
			thisRigidbody.angularVelocity = Vector3.zero;
			Destroy(collider);
			
			thisTransform.parent = thisParent;
			thisTransform.localPosition = localPositionSave;
			thisTransform.localRotation = localRotationSave;
			
			ejected = false;
			gameObject.SetActive(false);
		}
	}
	
	public void Eject () {
		// The ejected flag makes repeat calls no-ops until the visor is restored.
		if(ejected){
			return;
		}
		ejected = true;
		
		thisParent = thisTransform.parent;
		thisTransform.parent = null;
		
		gameObject.AddComponent<BoxCollider>();
		gameObject.GetComponent<BoxCollider>().material = pMaterial;
		thisRigidbody.useGravity = true;
		thisRigidbody.AddForce(forceEject, ForceMode.Impulse);
		thisRigidbody.AddTorque(forceTorque, ForceMode.Impulse);
		
		// The restore coroutine only starts while the object is active, since an inactive object
		// cannot run coroutines.
		if(gameObject.activeSelf && ejected){
			StartCoroutine(DestroyThis(timeDestroy));
		}
	}
	
	private IEnumerator DestroyThis(float t){
		yield return new WaitForSeconds(t);
		thisRigidbody.useGravity = false;
		thisRigidbody.velocity = Vector3.zero;
		thisRigidbody.angularVelocity = Vector3.zero;
		Destroy(collider);
		
		thisTransform.parent = thisParent;
		thisTransform.localPosition = localPositionSave;
		thisTransform.localRotation = localRotationSave;
		
		ejected = false;
		gameObject.SetActive(false);
	}
}
