/*
 * Throws either this object or all of its child transforms away with random physics forces, then
 * later destroys them or puts them back. Awake captures every transform under this object,
 * including its own. EjectBroken records each part's local position, rotation and parent by name,
 * detaches and pushes every child, and schedules destruction or restoration of each part after
 * timeDestroy seconds. Eject does the same for this object alone: it keeps the parent in
 * thisParent, clears the children of a child named Shield, and later restores or destroys itself.
 * Saved poses are keyed by name, so parts that share a name overwrite each other's entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EjectParts : MonoBehaviour {

	private void Awake () {
		this.useGUILayout = false;
		// GetComponentsInChildren also returns this object's own transform, which EjectBroken
		// records but skips when applying forces.
		shieldParts = GetComponentsInChildren<Transform>();
	}
	
	public float force, torque;
	public float timeDestroy = 2f;
	private Transform[] shieldParts;
	private Dictionary<string, Vector3> initPositions = new Dictionary<string, Vector3>();
	private Dictionary<string, Quaternion> initRotations = new Dictionary<string, Quaternion>();
	private Dictionary<string, Transform> initParents = new Dictionary<string, Transform>();
	private Transform thisParent;

	private Vector3 vOne = new Vector3(1f, 1f, 1f);

	public void Init()
	{
		gameObject.SetActive(true);
	}

	public void EjectBroken(bool destroyFlag)
	{
		foreach(Transform t in shieldParts)
		{
			initPositions[t.name] = t.localPosition;

			initRotations[t.name] = t.localRotation;
			initParents[t.name] = t.parent;
			
			if(t != transform)
			{
				if(t.gameObject.GetComponent<Rigidbody>() == null)
					t.gameObject.AddComponent<Rigidbody>();
				else
				{
					t.gameObject.GetComponent<Rigidbody>().useGravity = true;
				}

				// Detaching first lets each part fly independently of this object.
				t.parent = null;
				t.rigidbody.AddExplosionForce(force, transform.position, 5f);
				// The impulse has each axis drawn from -1 to 1, and the torque impulse has each
				// axis drawn from -torque to torque.
				t.rigidbody.AddForce(CalculateRandomness(vOne), ForceMode.Impulse);
				t.rigidbody.AddTorque(CalculateRandomness(vOne * torque), ForceMode.Impulse);
				
				if(destroyFlag)
					StartCoroutine(DestroyThis(timeDestroy, t.gameObject));
				else
					StartCoroutine(DesactiveThis(timeDestroy, t.gameObject));
			}
		}

		// When parts are restored rather than destroyed, this object itself is only deactivated,
		// and none of its saved pose is applied back.
		if(gameObject.activeSelf)
		{
			if(destroyFlag)
				StartCoroutine(DestroyThis(timeDestroy, gameObject));
			else
				StartCoroutine(DesactiveThis(timeDestroy));		
		}
	}

	public void Eject(bool destroyFlag)
	{
		initPositions[name] = transform.localPosition;
		
		initRotations[name] = transform.localRotation;
		if(transform.Find("Shield") != null)
		{
			foreach(Transform t in transform.Find("Shield"))
			{
				Destroy(t.gameObject);
			}
		}

		if(rigidbody == null)
			gameObject.AddComponent<Rigidbody>();
		else
			rigidbody.useGravity = true;
		
		thisParent = transform.parent;

		transform.parent = null;
		rigidbody.AddExplosionForce(force, transform.position, 5f);
		rigidbody.AddForce(CalculateRandomness(vOne), ForceMode.Impulse);
		rigidbody.AddTorque(CalculateRandomness(vOne * torque), ForceMode.Impulse);
		
		if(destroyFlag)
			StartCoroutine(DestroyThisOne(timeDestroy));
		else
			StartCoroutine(DesactiveThisOne(timeDestroy));
	}

	IEnumerator DestroyThisOne(float t)
	{
		yield return new WaitForSeconds(t);
		Destroy(gameObject);
	}

	IEnumerator DesactiveThisOne(float t)
	{
		yield return new WaitForSeconds(t);
			// Motion is cleared and gravity turned off before reparenting, so the object comes
			// back at rest in its saved local pose.
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			GetComponent<Rigidbody>().useGravity = false;
			transform.parent = thisParent;
			transform.localPosition = initPositions[name];
			transform.localRotation = initRotations[name];
			if(transform.Find("Shield") != null)
			{
				foreach(Transform t2 in transform.Find("Shield"))
				{
					Destroy(t2.gameObject);
				}
			}
			gameObject.SetActive(false);
	}

	IEnumerator DesactiveThis(float t)
	{
		yield return new WaitForSeconds(t);
		gameObject.SetActive(false);
	}
	
	IEnumerator DestroyThis(float t, GameObject o)
	{
		yield return new WaitForSeconds(t);
        Destroy(o);
	}
	
	/// <summary>
	/// Restores a single part under its saved parent; the parent must still exist when the wait ends.
	/// </summary>
	IEnumerator DesactiveThis(float t, GameObject o)
	{
		yield return new WaitForSeconds(t);
		// A part named Shield loses all of its children before it is put back.
		if(Utils.SafeCompare(o.name, "Shield"))
		{
			foreach(Transform t2 in o.transform)
			{
				Destroy(t2.gameObject);
			}
		}
        o.rigidbody.velocity = Vector3.zero;
        o.rigidbody.angularVelocity = Vector3.zero;
		o.GetComponent<Rigidbody>().useGravity = false;
		o.transform.parent = initParents[o.name];
        o.transform.localPosition = initPositions[o.name];
        o.transform.localRotation = initRotations[o.name];
	}

	/// <summary>
	/// Each axis is drawn independently between minus and plus that axis of range; for example, a
	/// range of (2,2,2) gives components in -2..2.
	/// </summary>
	Vector3 CalculateRandomness(Vector3 range)
	{
		return new Vector3(UnityEngine.Random.Range(-range.x, range.x),
		                   UnityEngine.Random.Range(-range.y, range.y),
		                   UnityEngine.Random.Range(-range.z, range.z));

	}
}
