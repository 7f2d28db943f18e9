using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lightning rain; each shot flickers a pooled LineRenderer, damages enemies once and shakes the
/// camera.
/// </summary>
public class SkillRainThunderbolts : SkillRain {
	
	// Public attributes
	// Public variables to be configured
	public bool launch = false;
	public GameObject thunderPrefab;
	
	public float height = 20.0f;
	
	
	public int rayPoints = 15;
	public float maxDistanceToRayCenter = 0.7f;
	public int rayUpdatesInThrow = 10;
	public float timeBetweenRayUpdate = 0.005f;
	public float timeToDissapear = 0.2f;
	
	// Variables to be Initialized
	int thunderIndex = 0;
	private GameObject thunderRoot;
	private LineRenderer[] instantiatedBolts;
	private LineRenderer rendererTest;
	
	private PoolFX poolFX;
	private CameraFX cameraFX;
	private bool shakingCamera = false;
	private bool firstSound;
	
	// Called after init. Initializaes skill
	private void Awake () {	
        useGUILayout = false;
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
		// Needs "PoolFX" and "Character/MainCamera" in the scene with their components attached.
		cameraFX = GameObject.Find("Character").transform.FindChild("MainCamera").GetComponent<CameraFX>();
		shakingCamera = false;
		CreateThunderBolts();
	}
	
	// Called to restart the position and remove the rays
	public override void Init() {
		foreach(LineRenderer rend in instantiatedBolts){
			rend.SetVertexCount(0);
		}
		// Starts at -1 because LaunchThunder increments before use, so the first bolt gets index
		// 0.
		thunderIndex = -1;
		
		PlayThunderLoopSound();
		
		float timeBetweenLoopSound = Random.Range(0.5f, 1.0f);
		
		// The loop sound is started now and once more after 0.5 to 1 second.
		Invoke("PlayThunderLoopSound", timeBetweenLoopSound);
	}
	
	private void PlayThunderLoopSound() {
		SoundPool.PlaySound("FX_Impacto_Skill_Electrica", SoundPool.SoundType.FX_LOOP);	
	}
	
	// Call after all meteors had been launched
	public override void End() {
		launch = false;
		SoundPool.StopOneSoundWhenFinish(0.3f,"FX_Impacto_Skill_Electrica");
		
	}
	// Throws a single thunderbolt
	protected override void DropShot(Vector3 randomPoint)
	{
		Vector3 initPoint = GetInitPoint(randomPoint);
		
		StartCoroutine(LaunchThunder(initPoint, initPoint - Vector3.up * height));
	}
	
	// Gets a random initial point above the point in the circle
	private Vector3 GetInitPoint(Vector3 endPoint) {
		RaycastHit hitInfo;
		Vector3 initPoint = endPoint;
		// Put the origin placed in the air to make it flexible to have zones in the air.
		if (Physics.Raycast(endPoint + height * Vector3.up, Vector3.down, out hitInfo)) {
			initPoint.y = hitInfo.point.y + height;
		} else {
			// With nothing below, the start point is placed 1 unit under the target.
			initPoint.y = endPoint.y - 1;
		}
		
		return initPoint;
	}
	
	// Creates as many thunder bolts as number needed
	private void CreateThunderBolts() {
		thunderRoot = new GameObject("thunderRoot");
		instantiatedBolts = new LineRenderer[numElements];
		for (int i = 0; i < instantiatedBolts.Length; i++) {
			instantiatedBolts[i] = ((GameObject)Instantiate(thunderPrefab)).GetComponent<LineRenderer>();
			instantiatedBolts[i].transform.parent = thunderRoot.transform;
			instantiatedBolts[i].gameObject.SetActive(false);
		}
	}
	
	// Launchs a thunder and makes it disappear
	IEnumerator LaunchThunder(Vector3 initPoint, Vector3 endPoint) {
		thunderIndex++;
		// Copied so the coroutine keeps its own bolt while later shots advance thunderIndex.
		int actualIndex = thunderIndex;
		
		instantiatedBolts[actualIndex].SetVertexCount(rayPoints);
		
		// Shake covers only the first half of the flicker loop, e.g. 10 × 0.005 = 0.05 s.
		StartCoroutine(ShakeScreen(rayUpdatesInThrow*timeBetweenRayUpdate));
		
		// Twice rayUpdatesInThrow steps: even steps hide the bolt, odd steps redraw it, producing
		// the flicker.
		for (int i = 0; i < (2 * rayUpdatesInThrow); i++) {
			yield return (new WaitForSeconds(timeBetweenRayUpdate));
			// Damage and the explosion effect happen once, on the first step.
			if (i == 0) {
				poolFX.Play(PoolFX.FX_TYPE.ELECTRIC_EXPLODE, endPoint, 2.0f);
				ApplyDamage(endPoint, actualIndex);
			}
			if (i % 2 == 0) {
				instantiatedBolts[actualIndex].gameObject.SetActive(false);
			}
			else {
				instantiatedBolts[actualIndex].SetPosition(0, initPoint);
				instantiatedBolts[actualIndex].SetPosition(rayPoints-1, endPoint);
				for ( int j = 1; j < rayPoints-1; j++) {
					// Inner points move linearly from start to end height with random X jitter of
					// ±maxDistanceToRayCenter; Z stays at the start.
					instantiatedBolts[actualIndex].SetPosition(j, 
						new Vector3(initPoint.x + Random.Range(-maxDistanceToRayCenter, maxDistanceToRayCenter), 
						            initPoint.y + (endPoint.y - initPoint.y)*((float)j/rayPoints), initPoint.z));
				}
				instantiatedBolts[actualIndex].gameObject.SetActive(true);
			}
		}
		
		yield return (new WaitForSeconds(timeToDissapear));
		instantiatedBolts[actualIndex].gameObject.SetActive(false);
	}
	
	// Apply the Damage to all enemies in the shooting zone
	private void ApplyDamage(Vector3 endPoint, int thunderIndex) {
		Collider[] colliders = Physics.OverlapSphere(endPoint, damagePerElement.radius);
		List<EnemyIAController> applied = new List<EnemyIAController>();
		EnemyIAController filterController;
	
		foreach(Collider collider in colliders) {
			filterController = collider.transform.root.GetComponent<EnemyIAController>();
			// An enemy with several colliders is damaged only once per bolt, keyed by the root's
			// controller.
			if (filterController != null && !applied.Contains(filterController)) {
				applied.Add(filterController);
				filterController.damageEnemy(damagePerElement);
			}
		}
	
	}
	// Shakes the screen
	IEnumerator ShakeScreen(float totalTime) {
		// Only one shake runs at a time; overlapping bolts skip their own shake.
		if (!shakingCamera) {
			float actualTime = 0;
		
			shakingCamera = true;
			while (shakingCamera && actualTime < totalTime) {
				cameraFX.ShakeCamera();
				yield return (new WaitForSeconds(cameraFX.timeShake));
				actualTime += cameraFX.timeShake;
			}
			shakingCamera = false;
		}
	}
	
}
