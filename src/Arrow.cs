/*
 * Drives a thrown arrow: throwAction adds a continuous-collision Rigidbody, spends stamina and
 * pushes it toward the character's aim point, while a coroutine ticking every 0.035 s turns it
 * along its velocity and adds extra downward acceleration. Trigger contacts rank the hit by
 * HIT_TYPE's numeric order and keep the highest. The first contact starts HitAction, which after
 * 0.1 s applies damage and any area blast, then FinishArrow strips the physics, sticks or
 * deactivates the arrow and updates counters. Types with a MULTIPLE suffix launch staggered
 * secondary arrows. The static counters and the StaminaLogic and PoolFX references are shared by
 * every arrow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Arrow : Item 
{	
	/// <summary>
	/// The numbers act as a priority: OnTriggerEnter only replaces hitType with a higher value, so
	/// SHIELD outranks CRITICAL and TERRAIN outranks only NONE.
	/// </summary>
	public enum HIT_TYPE
	{
		NONE = 0,
		TERRAIN = 1,
		HIT_HALF = 2,
		HIT_NORMAL = 3,
		HIT_CRITICAL = 4,
		HIT_SHIELD = 5
	}

	public int staminaCost = 5;
	public int soulcost = 0;

	[SerializeField]public Damage damage;
	
	/// <summary>
	/// Together with offsetY_shot, this sets the extra downward acceleration that updateDirection
	/// applies; the shot part is scaled at launch.
	/// </summary>
	private float offsetY_general = 0;
	private float offsetY_shot = 0;
	public float downOffset = 0.01f;

	public ParticleSystem particleStatic;
	public ParticleSystem particleMove;
	public PoolFX.FX_TYPE fxRadiousType;
	
	public GameObject secundaryArrow;
	public int secundaryTotalArrows = 4;
	public float secundaryDelayArrows = 0.2f;
	public Vector2 secundaryRangeDispersion = new Vector2(2,3);
	
	public SoundController soundController;
	
	private HIT_TYPE hitType;
	
	private bool flying = false;

	private EnemyIAController enemy;
	private Transform parentHit;
	private Vector3 vectorHit;
	private bool hitEnemy = false;
	
	private static StaminaLogic staminaLogic;
	private CharacterIAController characterIAController;
	
	private List<EnemyIAController> hittedEnemiesList = new List<EnemyIAController>();
	
	/// <summary>
	/// These totals are shared by all arrows; totalFailArrow counts misses in a row, because any
	/// hit sets it back to zero.
	/// </summary>
	private static float totalThrowArrow = 0;
	private static float totalFailArrow = 0;
	private static float totalHitArrow = 0;
	
	private float timeToFinalDestroy = 10f;
	private float currentTimeToFinalDestroy = 0;
	private bool calledDestroy = false;
	
	private static PoolFX poolFX = null;
	
	private float timeCostumUpdate = 0.035f;
	
	private bool useInCover = false;
	
	private DesactiveArrow deactivateArrow = null;

	public bool IsNormal
	{
		get
		{
			// Explosive types are neither electric, fire nor ice, so they count as normal too.
			return !IsElectric && !IsFire && !IsIce;
		}
	}

	public bool IsElectric
	{
		get
		{
			return type == TYPE.ELECTRIC || type == TYPE.ELECTRIC_MULTIPLE || type == TYPE.ELECTRIC_RADIOUS;
		}
	}
	
	public bool IsFire
	{
		get
		{
			return type == TYPE.FIRE || type == TYPE.FIRE_MULTIPLE || type == TYPE.FIRE_RADIOUS;
		}
	}
	
	public bool IsIce
	{
		get
		{
			return type == TYPE.ICE || type == TYPE.ICE_MULTIPLE || type == TYPE.ICE_RADIOUS;
		}
	}
	
	public bool HitSkeletoon
	{
		get
		{
			return hitType == HIT_TYPE.HIT_CRITICAL || hitType == HIT_TYPE.HIT_HALF || hitType == HIT_TYPE.HIT_NORMAL;
		}		
	}
	
	void Awake()
	{
		useGUILayout = false;
	}
	
	void Start()
	{
		// The references are static, so these name lookups run once for all arrows; Unity's ==
		// null also matches a destroyed object, so they run again once the old one is gone.
		if(poolFX==null)
		{
			poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
		}
		
		if(staminaLogic==null)
		{
			staminaLogic = GameObject.Find("Collector").GetComponent<StaminaLogic>();
		}
		
		soundController = GetComponent<SoundController>();
		deactivateArrow = GetComponent<DesactiveArrow>();
		
		StartCoroutine(CostumUpdate());
	}
	
	public IEnumerator CostumUpdate()
	{
		while(true)
		{
			yield return new WaitForSeconds(timeCostumUpdate);
			if(flying)
			{
				updateInfinityFly();
			}
			updateRotation();
			updateDirection();
		}
	}

	public virtual void setOffsetY(float general, float shot)
	{
		offsetY_general = general;
		offsetY_shot = shot;
	}
	
	void updateInfinityFly()
	{
		// Counts the 0.035 s wait per tick, so the 10 s limit follows wall-clock time.
		currentTimeToFinalDestroy += timeCostumUpdate;
		if(!calledDestroy && currentTimeToFinalDestroy > timeToFinalDestroy){
			FinishArrow(HIT_TYPE.NONE);
			calledDestroy = true;
		}
	}
	
  	void updateDirection()
	{
		// The force is added once per 0.035 s tick, not every physics step, so changing
		// timeCostumUpdate changes how fast the arrow drops. The null check also covers the
		// Rigidbody that FinishArrow destroys.
		if(flying && rigidbody != null)
		{	
			rigidbody.AddForce(new Vector3(0, -offsetY_general - offsetY_shot, 0), ForceMode.Acceleration);
		}
	}

	void updateRotation()
	{
		if(flying && rigidbody != null)
		{
			Vector3 direction = rigidbody.velocity;
			transform.LookAt (transform.position + direction);
		}
	}
	
	public virtual bool CanThrowByStamina()
	{		
		if(staminaLogic != null)
		{
		    return staminaLogic.CanUse(staminaCost);
		}
		return false;
	}
	
	public void UseInCover()
	{
		useInCover = true;
	}
	
	public virtual void throwAction(GameObject parent, bool multiple = false)
	{
		// Secondary arrows pass multiple as true, so they spend no stamina and are not added to
		// totalThrowArrow.
		characterIAController = parent.GetComponent<CharacterIAController>();
		if(!multiple)
		{
			staminaLogic.SpendStamina(staminaCost);
		}
		
		Rigidbody inst = gameObject.AddComponent<Rigidbody>();
		inst.collisionDetectionMode = CollisionDetectionMode.Continuous;
		// Gravity stays off; the fall comes only from updateDirection's acceleration.
		inst.useGravity = false;
		
		
		Vector3 direction = characterIAController.getDirectionThrowArrow();
		if(multiple)
		{
			direction.y += Random.insideUnitSphere.y*2f;
			direction.x += Random.insideUnitSphere.x*2f;
		}
		
		// The aim value is treated as a world point: subtracting the arrow's position and
		// normalising gives the launch direction, and the impulse size is the character's throw
		// force.
		Vector3 normal = (characterIAController.getDirectionThrowArrow()-transform.position).normalized;
		rigidbody.AddForce(normal * characterIAController.getForceThrowArrow(), ForceMode.Impulse);
		// Example: offsetY_shot 2 with a throw offset of 0.25 becomes 2 * 0.75 = 1.5.
		offsetY_shot = offsetY_shot * (1.0f-characterIAController.getOffsetThrowArrow());

		soundController.PlayGroupRandom(0);
		
		flying = true;

		if(particleStatic!=null)
		{
			particleStatic.gameObject.SetActive(false);
		}
		
		if(particleMove!=null)
		{
			particleMove.gameObject.SetActive(true);
		}
		
		// FIRE_MULTIPLE splits into FIRE and MULTIPLE; a one-part name such as FIRE fails the
		// length check.
		string[] typeSplitedString = type.ToString().Split('_');
		if(typeSplitedString.Length > 1 && typeSplitedString[1].SafeCompare("MULTIPLE")){
			ThrowMultiple(parent);
		}
		
		if(!multiple)
		{
			totalThrowArrow++;
		}
	}
	
	public void ThrowMultiple(GameObject parent)
	{
		GameObject[] newArrows = new GameObject[secundaryTotalArrows];
		
		float l_fTimeOffset = secundaryDelayArrows;
		
		// With 4 arrows and a 0.2 s delay, the clones are thrown at 0.2, 0.4, 0.6 and 0.8 s. Each
		// starts up to one unit above the parent, shifted on x by a unit-circle value times a
		// number drawn from secundaryRangeDispersion.
		for(int i = 0; i<secundaryTotalArrows; i++)
		{
			Vector2 l_v2Random = Random.insideUnitCircle;
			Vector3 originPositionMultipleArrow = parent.transform.position;

			originPositionMultipleArrow.y += Mathf.Abs(l_v2Random.y);
			originPositionMultipleArrow.x += l_v2Random.x*Random.Range(secundaryRangeDispersion.x, secundaryRangeDispersion.y);
			
			newArrows[i] = (GameObject)Instantiate(secundaryArrow,originPositionMultipleArrow,transform.rotation);
		
			// These coroutines run on this arrow, so they stop if its GameObject is deactivated or
			// destroyed first.
			StartCoroutine(DelayThrowAction(l_fTimeOffset, newArrows[i], parent));

			l_fTimeOffset += secundaryDelayArrows;
		}
		
	}
	
	IEnumerator DelayThrowAction(float f, GameObject arrowGO, GameObject oParent)
	{
		arrowGO.transform.FindChild("Model").gameObject.SetActive(false);
		yield return new WaitForSeconds(f);
		arrowGO.transform.FindChild("Model").gameObject.SetActive(true);
		Arrow delayInstantArrow = arrowGO.GetComponent<Arrow>();
		// The clone receives the already scaled offsets, and its own throwAction scales
		// offsetY_shot again.
		delayInstantArrow.setOffsetY(offsetY_general, offsetY_shot);
		delayInstantArrow.throwAction(oParent, true);
	}
	
	public bool isFlaying()
	{
		return flying;	
	}
	
	public bool HitEnemy()
	{
		return hitEnemy;
	}
	
	public void ActiveHitEnemy()
	{
		hitEnemy = true;
	}

	IEnumerator HitAction()
	{
        // The wait lets later contacts raise hitType before it is evaluated; FinishArrow then runs
        // one frame later with the final value.
        yield return new WaitForSeconds(0.1f);
		EvaluateHitAction();
		yield return null;
		FinishArrow(hitType);
	}

	void EvaluateHitAction()
	{
		// An arrow shot from cover deals no damage, but HitAction still finishes it.
		if(useInCover)
		{
			return;
		}
		
		// A critical hit returns early and keeps the skull-shot streak; every other outcome, NONE
		// included, resets it.
		if(hitType == HIT_TYPE.HIT_CRITICAL && enemy != null){	
			SkullShotCounter.AddSkullShotInBattle();
			AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_EXPERTMARKSMAN");
			AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_BULLSEYE");
			AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_ARCHERMASTER");

			PlayCriticalSound();
			
			enemy.damageInCritical(damage);
			if(damage.radius>0){
				ArrowExplode(enemy.transform);
			}
			return;
		} else if(hitType == HIT_TYPE.HIT_NORMAL && enemy != null){
			PlayImpactSound();
			
			enemy.damageInBody(damage);
			if(damage.radius>0){
				ArrowExplode(enemy.transform);
			}
		}		else if(hitType == HIT_TYPE.HIT_HALF && enemy != null){
			PlayImpactSound();
			
			enemy.damageInHalf(damage, false);
			if(damage.radius>0){
				ArrowExplode(enemy.transform);
			}
		}	else if(hitType == HIT_TYPE.HIT_SHIELD && enemy != null){
			PlayImpactSound();
			
			enemy.damageInHalf(damage.InRadius(), true);
			if(damage.radius>0){
				ArrowExplode(enemy.transform);
			}
		}  else if(hitType == HIT_TYPE.TERRAIN){
			if(damage.radius>0){
				if(enemy == null){
					ArrowExplode();
				}else{
					ArrowExplode(enemy.transform);
				}
			}
			
		}
		
		SkullShotCounter.ResetContinous();
	}
	
	public virtual void FinishArrow(HIT_TYPE ht){
		// This reads the hitType field, not ht: a body hit on a MEDIUM_SAMURAI in SPECIAL_MOVE or
		// DEFLECT becomes HIT_NORMAL, so the arrow is deactivated instead of sticking.
		if(HitSkeletoon && enemy != null && enemy.type == EnemyIAController.ENEMY_TYPE.MEDIUM_SAMURAI) {
			if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE || enemy.state == EnemyIAController.ENEMY_STATE.DEFLECT) {
				ht = HIT_TYPE.HIT_NORMAL;
			}
		}
		
		Destroy(GetComponent<Rigidbody>());
		Destroy(GetComponent<Collider>());
		
		string[] typeSplitedString = type.ToString().Split('_');
		if(typeSplitedString.Length > 1 && typeSplitedString[1].SafeCompare("RADIOUS")){
			poolFX.Play(fxRadiousType, transform.position, true);
		}
		
		if(ht == HIT_TYPE.HIT_SHIELD) {
			DesactiveArrow();
			
			if(staminaCost > 0)
			{
				totalHitArrow++;
				totalFailArrow = 0;
			}
			
		} else if(ht == HIT_TYPE.HIT_CRITICAL){
			// A non-explosive critical arrow stays stuck to the struck collider, placed within
			// 0.15 units of its origin on the local x-y plane.
			if(damage.type != Damage.TYPE.EXPLOSIVE){
				transform.parent = parentHit;
				Vector2 l_v2Random = Random.insideUnitCircle*0.15f;
				
				transform.localPosition = new Vector3(l_v2Random.x, l_v2Random.y, 0);
			}
			
			// Arrows whose staminaCost is zero never change the counters.
			if(staminaCost > 0)
			{
				totalHitArrow++;
				totalFailArrow = 0;
			}
		}else if(ht == HIT_TYPE.HIT_NORMAL || ht == HIT_TYPE.HIT_HALF){
			DesactiveArrow();
			
			if(staminaCost > 0)
			{
				totalHitArrow++;
				totalFailArrow = 0;
			}
		}else{
			if(type == TYPE.EXPLOSIVE || type == TYPE.EXPLOSIVE_MULTIPLE || type == TYPE.EXPLOSIVE_RADIOUS){
				PlayImpactSound();
			}
			// A miss snaps back to the position recorded at contact.
			transform.position = vectorHit;
			
			if(staminaCost > 0)
			{
				totalFailArrow++;
				
				// From the seventh miss in a row onward, every miss checks the achievement again.
				if(totalFailArrow>=7)
				{
					AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_BADPULSE");
				}
			}
			
			DesactiveArrow();
			
		}
	}
	
	private void PlayImpactSound()
	{
		if(enemy != null){
			// Metal costumes and hits with no enemy use group 2; any other costume plays nothing.
			if(enemy.costume == EnemyIAController.COSTUME_TYPE.NORMAL){
				soundController.PlayGroupRandom(1);
			} else if(enemy.costume == EnemyIAController.COSTUME_TYPE.METAL){
				soundController.PlayGroupRandom(2);
			}
		} else{
			soundController.PlayGroupRandom(2);
		}
	}
	
	public void PlayCriticalSound()
	{
		soundController.PlayGroupRandom(3);
	}
	
	private void DesactiveArrow()
	{
		if(deactivateArrow!=null)
		{
			deactivateArrow.Desactive();
		}
	}
	
	public static float GetTotalArrowThrowed()
	{
		return totalThrowArrow;
	}
	
	public static float GetAccuracyArcher()
	{
		if(totalThrowArrow>0)
		{
			// Example: 3 hits from 4 throws give 0.75; with no throws the method returns 0 rather
			// than dividing.
			return (totalHitArrow/totalThrowArrow);
		}

		return 0f;		
	}
	
	public static void ResetCounters()
	{
		totalHitArrow = 0;
		totalThrowArrow = 0;
		totalFailArrow = 0;
	}
	
	public virtual void OnTriggerEnter(Collider collider)
	{
		// Only the first contact starts HitAction; later contacts can still raise hitType during
		// its wait.
		if(hitType == HIT_TYPE.NONE){ 
			StartCoroutine(HitAction());
		}
		
		// Example: touching HitNormal and then HitCritical ends as HIT_CRITICAL, and the enemy,
		// transform and position are all taken from the later contact.
		if(collider.gameObject.layer == LayerMask.NameToLayer("HitCritical")){
			if((int)hitType < (int)HIT_TYPE.HIT_CRITICAL){
				
				hitType = HIT_TYPE.HIT_CRITICAL;
				enemy = collider.transform.root.GetComponent<EnemyIAController>();
				parentHit = collider.transform;
				vectorHit = transform.position;
			}
			
		}else if(collider.gameObject.layer == LayerMask.NameToLayer("HitNormal")){
			if((int)hitType < (int)HIT_TYPE.HIT_NORMAL){
				hitType = HIT_TYPE.HIT_NORMAL;
				enemy = collider.transform.root.GetComponent<EnemyIAController>();
				parentHit = collider.transform;
				vectorHit = transform.position;
			}
			
		}else if(collider.gameObject.layer == LayerMask.NameToLayer("HitHalf")){
			if((int)hitType < (int)HIT_TYPE.HIT_HALF){
				hitType = HIT_TYPE.HIT_HALF;
				enemy = collider.transform.root.GetComponent<EnemyIAController>();			
				parentHit = collider.transform;
				vectorHit = transform.position;
			}
			
		}else if(collider.gameObject.layer == LayerMask.NameToLayer("HitShield")){
			if((int)hitType < (int)HIT_TYPE.HIT_SHIELD){
				hitType = HIT_TYPE.HIT_SHIELD;
				enemy = collider.transform.root.GetComponent<EnemyIAController>();	
				parentHit = collider.transform;
				vectorHit = transform.position;
			}
			
		} else if(collider.gameObject.layer == LayerMask.NameToLayer("PotionTerrain")) {
			if((int)hitType < (int)HIT_TYPE.TERRAIN) {
				hitType = HIT_TYPE.TERRAIN;
				parentHit = collider.transform;
				vectorHit = transform.position;
			}
		} else{
			if((int)hitType < (int)HIT_TYPE.TERRAIN) {
				hitType = HIT_TYPE.TERRAIN;
				parentHit = collider.transform;
				vectorHit = transform.position;
			}
		}
		
		Transform impactGO = transform.FindChild("Impacto");
		if(impactGO != null){
			GameObject impactGameObject = impactGO.gameObject;
			impactGameObject.SetActive(true);
			impactGameObject.GetComponent<HitAnimation>().Init();
			impactGameObject.GetComponent<HitAnimation>().Play();
		}
		
		rigidbody.velocity = Vector3.zero;
		rigidbody.useGravity = false;
		
		// Clearing flying also stops the timeout counter in updateInfinityFly.
		flying = false;
		
		if(particleStatic!=null)
		{
			particleStatic.gameObject.SetActive(false);
		}
		
		if(particleMove!=null)
		{
			particleMove.gameObject.SetActive(false);
		}
		
	}
	
	public virtual void ArrowExplode(Transform enemyHittedTransform)
	{
		// One enemy can have several colliders, so enemies are deduplicated by the controller on
		// each collider's root; the directly hit enemy already took its damage and is skipped.
		Collider[] enemiesHitted = Physics.OverlapSphere(transform.position,damage.radius);
		
		hittedEnemiesList.Clear();
		
		foreach(Collider c in enemiesHitted)
		{
			EnemyIAController e = c.transform.root.GetComponent<EnemyIAController>();
			
			if(e!=null)
			{
				if(!hittedEnemiesList.Contains(e))
				{
					hittedEnemiesList.Add(e);
					
					if(c.transform.root!=enemyHittedTransform)
					{
						e.damageEnemy(damage.InRadius());
					}
				}
			}
		}
	}
	
	public virtual void ArrowExplode()
	{
		Collider[] enemiesHitted = Physics.OverlapSphere(transform.position,damage.radius);
		
		hittedEnemiesList.Clear();
		
		foreach(Collider c in enemiesHitted)
		{
			EnemyIAController e = c.transform.root.GetComponent<EnemyIAController>();
			
			if(e!=null)
			{
				if(!hittedEnemiesList.Contains(e))
				{
					hittedEnemiesList.Add(e);
						
					e.damageEnemy(damage.InRadius());
				}
			}
		}
	}

	public override void QuickInventoryAction()
	{
		// Replaces the arrow held by the object named Character with the prefab registered for
		// this arrow's type.
		CharacterIAController cic = GameObject.Find("Character").GetComponent<CharacterIAController>();
		GameObject newArrow = GameController.GetInstance().GetPrefab( PrefabManager.GameElement.ARROW, type);
		cic.changeArrow(newArrow);
	}
}
