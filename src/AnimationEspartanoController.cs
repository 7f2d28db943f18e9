/*
 * Plays the legacy Animation clips of a spear-carrying enemy and handles the throw of its spear.
 * changeState works as a transition table keyed on the last state it handled (previousState) and
 * the AI's current enemy.state. Each matched pair picks a clip, applies offsetFrozen as its speed,
 * crossfades to it and records it, and hasSpear selects the armed or unarmed version. ThrowSpear
 * starts a coroutine that, one frame later, reuses or creates a spear from a list shared by all
 * instances, hides the held spear and clears hasSpear. ActivateEnemy puts the spear back in hand,
 * and Start must run before any throw because it creates the shared list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Extends the legionary controller and uses its inherited fields (animationController, enemy,
/// previousState, offsetFrozen, percSpecialAnimation, action). It replaces the setup, the event
/// registration and the state table with spear-aware versions.
/// </summary>
public class AnimationEspartanoController : AnimationLegionarioRomanoController {
	/// <summary>
	/// Prefab instantiated when the pool has no free spear. It must carry a ThrowableObject
	/// component, because CreateSpear reads that component on every spear it spawns or reuses.
	/// </summary>
	public GameObject spear;
	/// <summary>
	/// Its position is the spawn point of a thrown spear, and its first child is the spear shown in
	/// hand. CreateSpear hides that child and ActivateEnemy shows it again, so this transform needs
	/// at least one child.
	/// </summary>
	public Transform spearParent;
	/// <summary>
	/// True while the enemy holds its spear. It chooses between armed and unarmed clips throughout
	/// changeState, and it gates CreateSpear so each activation throws at most one spear.
	/// </summary>
	private bool hasSpear = true;
	/// <summary>
	/// Static, so every instance of this class and its subclasses shares one list. Start creates it
	/// on first use, and nothing here removes entries, so spears from earlier throws stay listed
	/// and become reusable once something deactivates them.
	/// </summary>
	protected static List<GameObject> spearInstances = null;

	/// <summary>
	/// The throw entry point that changeState hands to setAction. The coroutine runs on this
	/// component, so Unity stops it if this object is deactivated before it resumes.
	/// </summary>
	public virtual void ThrowSpear(){
		StartCoroutine(CreateSpear());
	}
	/// <summary>
	/// Waits one frame, then throws only if the enemy still holds its spear. If ThrowSpear runs
	/// twice in one frame, both coroutines resume in order, and the second one finds hasSpear
	/// already false, so only one spear leaves.
	/// </summary>
	IEnumerator CreateSpear(){
		yield return null;
		if (hasSpear){
			// Prefers an inactive spear from the shared pool over creating a new object.
			GameObject instantSpear=GetSpearInstance();
			if(instantSpear==null){
				// No free spear: a new one is spawned at the hand position with no rotation.
				instantSpear=Instantiate(spear, spearParent.position, Quaternion.identity) as GameObject;
				// A new spear already starts at spearParent.position, so only the damage from
				// enemy.enemyDamageDistance is passed. The reuse branch below also passes the
				// position.
				instantSpear.GetComponent<ThrowableObject>().SetDamage(enemy.enemyDamageDistance);
				// Added to the pool at once. It stays listed while it is active and is handed out
				// again only after it is deactivated.
				spearInstances.Add(instantSpear);
			}else{
				// Reactivated before SetDamage. SetDamage also gets the hand position, because a
				// pooled spear is still wherever it was left.
				instantSpear.SetActive(true);
				instantSpear.GetComponent<ThrowableObject>().SetDamage(enemy.enemyDamageDistance, spearParent.position);
			}
			// Hides the held spear so only the thrown one is visible.
			spearParent.GetChild(0).gameObject.SetActive(false);
			// Cleared last. From here on, changeState picks the unarmed clips and further throws
			// do nothing until ActivateEnemy sets the flag again.
			hasSpear=false;
		}
	}

	/// <summary>
	/// Searches the shared pool in order and returns the first entry that still exists and is
	/// inactive. It returns null when every entry is active or destroyed, since a destroyed Unity
	/// object compares equal to null, and also when the list is empty, in which case the caller
	/// instantiates. The list must already exist, so Start has to run first.
	/// </summary>
	protected GameObject GetSpearInstance(){
		foreach(GameObject obj in spearInstances){
			if(obj!=null && !obj.activeSelf){
				return obj;
			}
		}

		return null;
	}
	/// <summary>
	/// Turns off the OnGUI layout pass for this component.
	/// </summary>
	void Awake () {
		useGUILayout = false;
	}

	/// <summary>
	/// Sets the static PoolFX reference once for all enemies and creates the shared spear pool
	/// once. It then caches the model's Animation and AnimationEventController plus the AI and
	/// movement components. initEventAnimation comes last because it tests
	/// animationEventController, which is only assigned just above it.
	/// </summary>
	void Start () {
		if (AnimationEnemyController.poolFX==null){
			// Found by GameObject name. If no active object has that name, the chained
			// GetComponent call throws.
			AnimationEnemyController.poolFX=GameObject.Find("PoolFX").GetComponent<PoolFX>();
		}

		// Only the first instance to start creates the list; later ones see it non-null and share
		// it.
		if(spearInstances==null){
			spearInstances=new List<GameObject>();
		}
		// The clips and the event component sit on the child named Model, not on this object, so
		// the root needs such a child.
		animationController = transform.FindChild ("Model").animation;
		animationEventController = transform.FindChild ("Model").GetComponent<AnimationEventController> ();
		enemy = GetComponent<EnemyIAController> ();
		moveController = GetComponent<MoveEnemyController> ();
		initEventAnimation ();
	}
	/// <summary>
	/// Rearms the enemy, making the held spear visible and setting hasSpear to true, before the
	/// base activation runs. Each activation therefore starts with the spear in hand, even after an
	/// earlier throw.
	/// </summary>
	public override void ActivateEnemy(){
		spearParent.GetChild(0).gameObject.SetActive(true);
		hasSpear=true;
		base.ActivateEnemy();
	}
	/// <summary>
	/// Adds two events to each melee clip and one to the throw clip, at the times given. It does
	/// nothing if the model has no AnimationEventController.
	/// </summary>
	public override void initEventAnimation () {
		if (animationEventController != null) {
			AddAnimationEvent ("Ataque_Con_Lanza_Espartano", 0.875f);
			AddAnimationEvent ("Ataque_Con_Lanza_Espartano", 1.525f);
			AddAnimationEvent ("Ataque_Sin_Lanza_Espartano", 0.75f);
			AddAnimationEvent ("Ataque_Sin_Lanza_Espartano", 1.125f);
			// The only event on Ataque_Lanzada_Espartano, the clip that changeState pairs with
			// setAction(ThrowSpear).
			AddAnimationEvent ("Ataque_Lanzada_Espartano", 3.75f);
		}
	}
	/// <summary>
	/// The outer test is the last state this method acted on, and the inner test is the AI's
	/// current state. A matched pair plays its clip and copies enemy.state into previousState. A
	/// pair with no branch changes nothing, so the same pair is tested again on the next call. A
	/// few pairs only copy the state and leave the running clip as it is. Each clip gets
	/// offsetFrozen as its speed before a 0.2 second crossfade, and currentAnimation records the
	/// clip name.
	/// </summary>
	public override void changeState () {
		// From NONE, only the three movement states and STUN start a clip. Any other state leaves
		// previousState at NONE.
		if (previousState == EnemyIAController.ENEMY_STATE.NONE) {
			// The walk clip depends on the spear: the armed walk while hasSpear is true, the
			// unarmed walk after a throw.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string animationMove="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					animationMove="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				// The speed is set on the target clip before the fade, so the clip blends in at
				// the current rate.
				animationController [animationMove].speed = offsetFrozen;
				animationController.CrossFade ( animationMove, 0.2f);
				currentAnimation = animationMove;
				// Recording the state sends the next call to the MOVING table, the branch with the
				// most exits.
				previousState = enemy.state;
			}
			else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				string animationMove="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					animationMove="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [animationMove].speed = offsetFrozen;
				animationController.CrossFade ( animationMove, 0.2f);
				currentAnimation = animationMove;

				previousState = enemy.state;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}

				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}
			else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				string stunAnimation = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield<=0){
					stunAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				animationController [stunAnimation].speed = offsetFrozen;
				animationController.CrossFade (stunAnimation, 0.2f);
				currentAnimation = stunAnimation;

				previousState = enemy.state;
				
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string animationMove="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					animationMove="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [animationMove].speed = offsetFrozen;
				animationController.CrossFade ( animationMove, 0.2f);
				currentAnimation = animationMove;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING || enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string animationMove="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					animationMove="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [animationMove].speed = offsetFrozen;
				animationController.CrossFade ( animationMove, 0.2f);
				currentAnimation = animationMove;
				
				previousState = enemy.state;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				string stunAnimation = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield<=0){
					stunAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				animationController [stunAnimation].speed = offsetFrozen;
				animationController.CrossFade (stunAnimation, 0.2f);
				currentAnimation = stunAnimation;

				previousState = enemy.state;
				

			}else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				string specialAnimation="Iddle_SIN_ESCUDO_General_Mediano";
				int percAnimal = UnityEngine.Random.Range (0, 99);

				if(hasSpear){
					specialAnimation="Ataque_Lanzada_Espartano";
				}else if(percAnimal<percSpecialAnimation){
					specialAnimation="Especial_General_Mediano";
				}

				animationController [specialAnimation].speed = offsetFrozen;
				// The chosen clip's length becomes enemy.timeSpecialMove, so the AI gets the
				// duration of whichever clip was picked.
				enemy.timeSpecialMove=animationController [specialAnimation].length;
				// ThrowSpear is registered in all three outcomes. Once hasSpear is false,
				// CreateSpear itself does nothing.
				setAction(ThrowSpear);
				animationController.CrossFade (specialAnimation, 0.2f);
				currentAnimation = specialAnimation;
				previousState = enemy.state;
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {

			// From MOVING_IN_LINE, reaching an obstacle plays the armed or unarmed melee clip.
			// setAction receives the inherited action field, which this class never assigns.
			if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				string attackAnimation = "Ataque_Con_Lanza_Espartano";
				if(!hasSpear){
					attackAnimation="Ataque_Sin_Lanza_Espartano";
				}
				
				setAction(action);
				animationController [attackAnimation].speed = offsetFrozen;
				animationController.CrossFade (attackAnimation, 0.2f);
				currentAnimation = attackAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				// No clip change here: whatever clip is running continues, and only the state is
				// recorded.
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {

				// Waiting behind another enemy plays the idle clip whatever hasSpear is.
				animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ( "Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
				currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				string specialAnimation="Iddle_SIN_ESCUDO_General_Mediano";
				int percAnimal = UnityEngine.Random.Range (0, 99);

				if(hasSpear){
					specialAnimation="Ataque_Lanzada_Espartano";
				}else if(percAnimal<percSpecialAnimation){
					specialAnimation="Especial_General_Mediano";
				}

				animationController [specialAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove=animationController [specialAnimation].length;

				setAction(ThrowSpear);

				animationController.CrossFade (specialAnimation, 0.2f);
				currentAnimation = specialAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				string stunAnimation = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield<=0){
					stunAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				animationController [stunAnimation].speed = offsetFrozen;
				animationController.CrossFade (stunAnimation, 0.2f);
				currentAnimation = stunAnimation;
				previousState = enemy.state;
			}

			
		}else if (previousState == EnemyIAController.ENEMY_STATE.MOVING) {

			// The exits from MOVING are: special move, melee, both wall states, running, waiting,
			// cover and stun.
			if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				string specialAnimation="Iddle_SIN_ESCUDO_General_Mediano";
				int percAnimal = UnityEngine.Random.Range (0, 99);
				
				if(hasSpear){
					specialAnimation="Ataque_Lanzada_Espartano";
				}else if(percAnimal<percSpecialAnimation){
					specialAnimation="Especial_General_Mediano";
				}
				
				animationController [specialAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove=animationController [specialAnimation].length;
				
				setAction(ThrowSpear);
				
				animationController.CrossFade (specialAnimation, 0.2f);
				currentAnimation = specialAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				string attackAnimation = "Ataque_Con_Lanza_Espartano";
				if(!hasSpear){
					attackAnimation="Ataque_Sin_Lanza_Espartano";
				}
				
				setAction(action);
				animationController [attackAnimation].speed = offsetFrozen;
				animationController.CrossFade (attackAnimation, 0.2f);
				currentAnimation = attackAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL) {

				// Both wall states play the same cover clip when reached from MOVING, with no
				// spear check.
				animationController ["Cobertura_medieval"].speed = offsetFrozen;
				animationController.CrossFade ( "Cobertura_medieval", 0.2f);
				currentAnimation = "Cobertura_medieval";
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {

				animationController ["Cobertura_medieval"].speed = offsetFrozen;
				animationController.CrossFade ( "Cobertura_medieval", 0.2f);
				currentAnimation = "Cobertura_medieval";
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {

				// The dedicated running clip, used from MOVING, HIT_CRITICAL and COVER_MOVE.
				animationController ["Ciclo_Correr_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ( "Ciclo_Correr_General_Mediano", 0.2f);
				currentAnimation = "Ciclo_Correr_General_Mediano";
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {

				animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ( "Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
				currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				// Going from movement into cover starts the throw clip when armed and idles
				// otherwise, like the other cover branches.
				if(hasSpear){
					animationController ["Ataque_Lanzada_Espartano"].speed = offsetFrozen;
					setAction(ThrowSpear);
					animationController.CrossFade ( "Ataque_Lanzada_Espartano", 0.2f);
					currentAnimation = "Ataque_Lanzada_Espartano";
				}else{
					animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
					animationController.CrossFade ( "Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
					currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				}
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				if(hasSpear){
					animationController ["Ataque_Lanzada_Espartano"].speed = offsetFrozen;
					setAction(ThrowSpear);
					animationController.CrossFade ( "Ataque_Lanzada_Espartano", 0.2f);
					currentAnimation = "Ataque_Lanzada_Espartano";
				}else{
					animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
					animationController.CrossFade ( "Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
					currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				}
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				string stunAnimation = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield<=0){
					stunAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				animationController [stunAnimation].speed = offsetFrozen;
				animationController.CrossFade (stunAnimation, 0.2f);
				currentAnimation = stunAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				// No clip change; the state is recorded, so the next call uses the MOVING_IN_LINE
				// table.
				previousState = enemy.state;
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.RUN) {
			// Reaching an obstacle or a mini wall from RUN plays the melee clip, and both branches
			// store DESTROY_OBSTACLE rather than enemy.state. For example, RUN then IN_MINI_WALL
			// leaves previousState at DESTROY_OBSTACLE, so a later MOVING is handled by the
			// DESTROY_OBSTACLE table and restarts the walk.
			if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				string attackAnimation = "Ataque_Con_Lanza_Espartano";
				if(!hasSpear){
					attackAnimation="Ataque_Sin_Lanza_Espartano";
				}
				
				setAction(action);
				animationController [attackAnimation].speed = offsetFrozen;
				animationController.CrossFade (attackAnimation, 0.2f);
				currentAnimation = attackAnimation;
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL) {
				string attackAnimation = "Ataque_Con_Lanza_Espartano";
				if(!hasSpear){
					attackAnimation="Ataque_Sin_Lanza_Espartano";
				}
				
				setAction(action);
				animationController [attackAnimation].speed = offsetFrozen;
				animationController.CrossFade (attackAnimation, 0.2f);
				currentAnimation = attackAnimation;
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
				// At an enemy wall after running, an armed enemy plays the throw clip with
				// ThrowSpear registered, and an unarmed one idles. The IN_ENEMY_WALL table then
				// only leads to walking or stun.
				if(hasSpear){
					animationController ["Ataque_Lanzada_Espartano"].speed = offsetFrozen;
					setAction(ThrowSpear);
					animationController.CrossFade ( "Ataque_Lanzada_Espartano", 0.2f);
					currentAnimation = "Ataque_Lanzada_Espartano";
				}else{
					animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
					animationController.CrossFade ( "Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
					currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				}


				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
			// After a special move, the walk clip shows whether the throw happened, because
			// CreateSpear has cleared hasSpear by then.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				
				previousState = enemy.state;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				string stunAnimation = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield<=0){
					stunAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				animationController [stunAnimation].speed = offsetFrozen;
				animationController.CrossFade (stunAnimation, 0.2f);
				currentAnimation = stunAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				// Here the stored constant equals enemy.state, so the next call uses the
				// DESTROY_OBSTACLE table as usual.
				string attackAnimation = "Ataque_Con_Lanza_Espartano";
				if(!hasSpear){
					attackAnimation="Ataque_Sin_Lanza_Espartano";
				}
				
				setAction(action);
				animationController [attackAnimation].speed = offsetFrozen;
				animationController.CrossFade (attackAnimation, 0.2f);
				currentAnimation = attackAnimation;
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				// Waiting after a special move idles, the same as waiting from MOVING_IN_LINE or
				// MOVING.
				animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ( "Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
				currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
			// From DESTROY_OBSTACLE, only walking and stun change the clip. Every other state
			// leaves previousState at DESTROY_OBSTACLE, so the melee clip stays current.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}
			else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {

			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				// Same shield-based stun choice as in every other table.
				string stunAnimation = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield<=0){
					stunAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				animationController [stunAnimation].speed = offsetFrozen;
				animationController.CrossFade (stunAnimation, 0.2f);
				currentAnimation = stunAnimation;
				previousState = enemy.state;
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.HIT) {
			// After a hit, the enemy can walk, special-move, attack, take static cover, be stunned
			// or wait. Other states keep previousState at HIT.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {

			}else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				// Same special-move roll and throw registration as in the earlier tables.
				string specialAnimation="Iddle_SIN_ESCUDO_General_Mediano";
				int percAnimal = UnityEngine.Random.Range (0, 99);
				
				if(hasSpear){
					specialAnimation="Ataque_Lanzada_Espartano";
				}else if(percAnimal<percSpecialAnimation){
					specialAnimation="Especial_General_Mediano";
				}
				
				animationController [specialAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove=animationController [specialAnimation].length;
				setAction(ThrowSpear);
				animationController.CrossFade (specialAnimation, 0.2f);
				currentAnimation = specialAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				// Melee after a hit stores DESTROY_OBSTACLE explicitly, which here equals
				// enemy.state.
				string attackAnimation = "Ataque_Con_Lanza_Espartano";
				if(!hasSpear){
					attackAnimation="Ataque_Sin_Lanza_Espartano";
				}
				
				setAction(action);
				animationController [attackAnimation].speed = offsetFrozen;
				animationController.CrossFade (attackAnimation, 0.2f);
				currentAnimation = attackAnimation;
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				
				// Static cover after a hit throws if armed and idles otherwise. The
				// COVER_STATIC_MOVE table then leads to static idle, stun or walking.
				if(hasSpear){
					animationController ["Ataque_Lanzada_Espartano"].speed = offsetFrozen;
					setAction(ThrowSpear);
					animationController.CrossFade ( "Ataque_Lanzada_Espartano", 0.2f);
					currentAnimation = "Ataque_Lanzada_Espartano";
				}else{
					animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
					animationController.CrossFade ( "Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
					currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				}
				
				
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				string stunAnimation = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield<=0){
					stunAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				animationController [stunAnimation].speed = offsetFrozen;
				animationController.CrossFade (stunAnimation, 0.2f);
				currentAnimation = stunAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ( "Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
				currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				previousState = enemy.state;
			}

		}else if (previousState == EnemyIAController.ENEMY_STATE.HIT_CRITICAL) {
			// HIT_CRITICAL has the same exits as HIT, plus RUN, which here starts the running
			// clip.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;

				


				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				// Running after a critical hit uses the dedicated running clip, with no spear
				// check.
				animationController ["Ciclo_Correr_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ( "Ciclo_Correr_General_Mediano", 0.2f);
				currentAnimation = "Ciclo_Correr_General_Mediano";
				previousState = enemy.state;

			}else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				string specialAnimation="Iddle_SIN_ESCUDO_General_Mediano";
				int percAnimal = UnityEngine.Random.Range (0, 99);
				
				if(hasSpear){
					specialAnimation="Ataque_Lanzada_Espartano";
				}else if(percAnimal<percSpecialAnimation){
					specialAnimation="Especial_General_Mediano";
				}
				
				animationController [specialAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove=animationController [specialAnimation].length;
				setAction(ThrowSpear);
				animationController.CrossFade (specialAnimation, 0.2f);
				currentAnimation = specialAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				string attackAnimation = "Ataque_Con_Lanza_Espartano";
				if(!hasSpear){
					attackAnimation="Ataque_Sin_Lanza_Espartano";
				}
				
				setAction(action);
				animationController [attackAnimation].speed = offsetFrozen;
				animationController.CrossFade (attackAnimation, 0.2f);
				currentAnimation = attackAnimation;
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				
				// Same throw-or-idle choice as the static cover branch of the HIT table.
				if(hasSpear){
					animationController ["Ataque_Lanzada_Espartano"].speed = offsetFrozen;
					setAction(ThrowSpear);
					animationController.CrossFade ( "Ataque_Lanzada_Espartano", 0.2f);
					currentAnimation = "Ataque_Lanzada_Espartano";
				}else{
					animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
					animationController.CrossFade ( "Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
					currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				}
				
				
				previousState = enemy.state;
			}
			else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				string stunAnimation = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield<=0){
					stunAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				animationController [stunAnimation].speed = offsetFrozen;
				animationController.CrossFade (stunAnimation, 0.2f);
				currentAnimation = stunAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ( "Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
				currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				
				previousState = enemy.state;
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
			// Leaving an enemy wall leads only to walking, in a line or free, or to stun. RUN and
			// other states keep previousState at IN_ENEMY_WALL.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				string stunAnimation = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield<=0){
					stunAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				animationController [stunAnimation].speed = offsetFrozen;
				animationController.CrossFade (stunAnimation, 0.2f);
				currentAnimation = stunAnimation;
				previousState = enemy.state;
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
			// Leaving moving cover resumes walking or running, or starts a stun.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				// RUN from COVER_MOVE uses the dedicated running clip.
				animationController ["Ciclo_Correr_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ( "Ciclo_Correr_General_Mediano", 0.2f);
				currentAnimation = "Ciclo_Correr_General_Mediano";
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				string stunAnimation = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield<=0){
					stunAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				animationController [stunAnimation].speed = offsetFrozen;
				animationController.CrossFade (stunAnimation, 0.2f);
				currentAnimation = stunAnimation;
				previousState = enemy.state;
			}

		}else if (previousState == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
			// Static cover alternates with static idle: this branch drops to the idle clip, and
			// the COVER_STATIC_IDDLE table below goes back to COVER_STATIC_MOVE.
			if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
				animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ( "Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
				currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				string stunAnimation = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield<=0){
					stunAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				animationController [stunAnimation].speed = offsetFrozen;
				animationController.CrossFade (stunAnimation, 0.2f);
				currentAnimation = stunAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				// Walking away from static cover picks the armed or unarmed walk by hasSpear.
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
			// Each return to COVER_STATIC_MOVE replays the throw clip and registers ThrowSpear
			// while hasSpear holds. Once the spear is gone it plays the idle clip, so the enemy
			// throws at most once across the repeated cycles.
			if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				
				if(hasSpear){
					animationController ["Ataque_Lanzada_Espartano"].speed = offsetFrozen;
					setAction(ThrowSpear);
					animationController.CrossFade ( "Ataque_Lanzada_Espartano", 0.2f);
					currentAnimation = "Ataque_Lanzada_Espartano";
				}else{
					animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
					animationController.CrossFade ( "Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
					currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				}
				
				
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				string stunAnimation = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield<=0){
					stunAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				animationController [stunAnimation].speed = offsetFrozen;
				animationController.CrossFade (stunAnimation, 0.2f);
				currentAnimation = stunAnimation;
				previousState = enemy.state;
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.STUN) {
			// Recovery from STUN covers most states and chooses the walk, melee, special, wall and
			// cover clips by hasSpear or the random roll, as the other tables do.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ( "Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
				currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string moveAnimation="Ciclo_Caminar_Espartano";
				if(!hasSpear){
					moveAnimation="Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [moveAnimation].speed = offsetFrozen;
				animationController.CrossFade (moveAnimation, 0.2f);
				currentAnimation = moveAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				string specialAnimation="Iddle_SIN_ESCUDO_General_Mediano";
				int percAnimal = UnityEngine.Random.Range (0, 99);
				
				if(hasSpear){
					specialAnimation="Ataque_Lanzada_Espartano";
				}else if(percAnimal<percSpecialAnimation){
					specialAnimation="Especial_General_Mediano";
				}
				
				animationController [specialAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove=animationController [specialAnimation].length;
				setAction(ThrowSpear);
				animationController.CrossFade (specialAnimation, 0.2f);
				currentAnimation = specialAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				// Melee after a stun picks the same armed or unarmed clip and records
				// DESTROY_OBSTACLE through enemy.state.
				string attackAnimation = "Ataque_Con_Lanza_Espartano";
				if(!hasSpear){
					attackAnimation="Ataque_Sin_Lanza_Espartano";
				}
				
				animationController [attackAnimation].speed = offsetFrozen;
				animationController.CrossFade (attackAnimation, 0.2f);
				currentAnimation = attackAnimation;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
				// At an enemy wall after a stun, an armed enemy plays the throw clip with
				// ThrowSpear registered, and an unarmed one idles.
				if(hasSpear){
					animationController ["Ataque_Lanzada_Espartano"].speed = offsetFrozen;
					setAction(ThrowSpear);
					animationController.CrossFade ( "Ataque_Lanzada_Espartano", 0.2f);
					currentAnimation = "Ataque_Lanzada_Espartano";
				}else{
					animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
					animationController.CrossFade ( "Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
					currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				}
				
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				// COVER_MOVE after a stun uses the same throw-or-idle choice as COVER_MOVE after
				// MOVING.
				if(hasSpear){
					animationController ["Ataque_Lanzada_Espartano"].speed = offsetFrozen;
					setAction(ThrowSpear);
					animationController.CrossFade ( "Ataque_Lanzada_Espartano", 0.2f);
					currentAnimation = "Ataque_Lanzada_Espartano";
				}else{
					animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
					animationController.CrossFade ( "Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
					currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				}
				
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
				// Static cover states after a stun only record the state and leave the stun clip
				// as the current one until a later transition changes it.
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				previousState = enemy.state;
			}
		}
	}
}
