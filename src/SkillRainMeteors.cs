using UnityEngine;
using System.Collections;

/// <summary>
/// Meteor rain using a pool of numElements meteors created once under "meteorRoot" and reused on
/// each cast.
/// </summary>
public class SkillRainMeteors : SkillRain {

	// Public attributes
	
	// Public variables to be configured
	public bool launch = false;
	public GameObject meteorPrefab;
	public float minForce = 800.0f;
	public float maxForce = 900.0f;
	public float minTorque = 1.0f;
	public float maxTorque = 2.0f;
	
	public float height = 10.0f;
	public float xOffset = 2.0f;
	public float zOffset = 2.0f;
	
	// Variables to be initialized
	private GameObject meteorRoot;
	private Rigidbody[] meteorRigidBodysArray;
	private BulletColliderManager[] meteorColliderManagerArray;
	private int meteorIndex;
	
	// Called after init. Initializaes skill
	private void Awake () {	
		useGUILayout = false;
	}
	/// <summary>
	/// Reactivates the pooled meteors hidden at the end of Start and restarts from the first
	/// meteor.
	/// </summary>
	public override void Init() {
		SetMeteorsActive(true);
		meteorIndex = 0;
	}
	
	// Call after all meteors had been launched
	public override void End() {
		// The pool is only reset after every meteor has deactivated itself, so a new cast during
		// that wait reuses meteors still in flight.
		launch = false;
		StartCoroutine(WaitTillAllInactive());		
	}
	
	IEnumerator WaitTillAllInactive() {
		bool inactive = false;
		while(!inactive) {
			inactive = true;
			// Yields once per frame until no child is active in the hierarchy; an empty root ends
			// on the first check.
			foreach(Transform child in meteorRoot.transform) {
 				inactive &= !child.gameObject.activeInHierarchy;	
			}
			yield return null;
		}
		ResetPositionAndSetActive();
	}
	
	private void ResetPositionAndSetActive() {
		int i = 0;
		foreach(Transform child in meteorRoot.transform) {
			child.gameObject.transform.localPosition = Vector3.zero;	
			ParticleSystem tailParticleSystem = child.GetComponentInChildren<ParticleSystem>();
			if (tailParticleSystem != null) {
				tailParticleSystem.time = 0;
				tailParticleSystem.Stop();
			}
			child.gameObject.SetActive(true);
			// Relies on children being in creation order, so child i matches rigidbody slot i.
			Rigidbody meteorRigidBody = meteorRigidBodysArray[i++];
			meteorRigidBody.isKinematic = false;
			meteorRigidBody.velocity = Vector3.zero;
			meteorRigidBody.angularVelocity = Vector3.zero;
		}
		
	}
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		meteorRoot = new GameObject("meteorRoot");
		// Parked 50 units up so idle meteors sit away from the play area.
		meteorRoot.transform.position = Vector3.up * 50;
		meteorIndex = 0;
		// Pool arrays are sized from numElements at Start; changing numElements afterwards does
		// not resize them.
		meteorRigidBodysArray = new Rigidbody[numElements];
		meteorColliderManagerArray = new BulletColliderManager[numElements];
		CreateMeteors();
		// Meteors are built active so their components can be fetched, then hidden until Init.
		SetMeteorsActive(false);
	}
	
	// Execute as much as
	protected override void DropShot(Vector3 randomPoint) {
		
			// Get a sort of random initpoint
			Vector3 initPoint = GetInitPoint(randomPoint);
				
			// Force is a random value between minForce and maxForce, e.g. 850 along the unit
			// direction.
			StartCoroutine(LaunchMeteor(initPoint, randomPoint, Random.Range(minForce, maxForce)));
	}
	
	// Gets a random initial point above the point in the circle
	private Vector3 GetInitPoint(Vector3 endPoint) {
		Vector3 initPoint = endPoint;
		
		// Randomize initPoint. Should be coherent with the randomCircle Raduis.
		initPoint.x += xOffset;
		// Start point is a fixed offset from the target, e.g. target (0,0,0) gives (2,10,2) with
		// the defaults.
		initPoint.y += height;
		initPoint.z += zOffset;
		return initPoint;
	}
	
	// Activate or deactivate all meteors
	private void SetMeteorsActive(bool active) {
		meteorRoot.SetActive(active);
	}
	
	// Call after it to create as many meteors as needed by the rain skill
	private void CreateMeteors() {
		GameObject newMeteor = null;
		BulletColliderManager colliderManager = null;
		for(int i = 0; i < numElements; i++) {
			// Instantiates the gameObject
			newMeteor = Instantiate(meteorPrefab) as GameObject;
			
			// Sets the parent and the position
			newMeteor.transform.parent = meteorRoot.transform;
			newMeteor.transform.localPosition = Vector3.zero;
		
			// Initializes variables for the new Meteor	
			colliderManager = newMeteor.GetComponent<BulletColliderManager>();
			// Every meteor shares the same Damage instance assigned here.
			colliderManager.damage = damagePerElement;
			
			meteorColliderManagerArray[i] = colliderManager;
			meteorRigidBodysArray[i] = newMeteor.GetComponent<Rigidbody>();
		}
		
	}
	
	// Launches the next meteor from initPoint towards endPoint
	IEnumerator LaunchMeteor(Vector3 initPoint, Vector3 endPoint, float force) {
		// Extra shots beyond the pool size are dropped silently.
		if (meteorIndex < numElements) {
			Vector3 direction = endPoint - initPoint;
			direction.Normalize();
			meteorColliderManagerArray[meteorIndex].Reset();
			meteorRigidBodysArray[meteorIndex].transform.position = initPoint;
			
			Rigidbody meteorRigidBody = meteorRigidBodysArray[meteorIndex];
			meteorRigidBody.isKinematic = false;
			// Velocities are cleared before the push so a reused meteor does not keep its previous
			// motion.
			meteorRigidBody.velocity = Vector3.zero;
			meteorRigidBody.angularVelocity = Vector3.zero;			
			meteorRigidBody.transform.position = initPoint;
			meteorRigidBody.AddForce(direction * force);
			meteorRigidBody.AddTorque(Vector3.up*Random.Range(minTorque, maxTorque));
			
			meteorIndex++;
			
			yield return null;
		}
	}
}
