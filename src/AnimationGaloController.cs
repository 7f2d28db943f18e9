/*
 * Plays the animations of an axe-throwing enemy and throws pooled axes. Start looks up the
 * animation, event, AI and movement components, then registers two animation events on the
 * "Ataque_Galo" clip. changeState compares the state it last recorded with the AI's current state.
 * For each pair it recognises, it cross-fades to the matching clip and records the new state. For
 * attack clips it usually also hands ThrowAxe to the inherited setAction. ThrowAxe starts a
 * coroutine that reuses an inactive axe from a static list shared by every instance, or creates a
 * new one, and then hands TakeAxe to setAction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Adds axe throwing to the inherited animation controller and overrides changeState with its own
/// transition table. changeState, CreateAxe and TakeAxe dereference fields that Start fills
/// (animationController, enemy, axeParent), so they depend on Start having run first.
/// </summary>
public class AnimationGaloController : AnimationEnemyController {

	/// <summary>
	/// Prefab that is cloned only when GetAxeInstance finds no inactive axe in the shared list to
	/// reuse.
	/// </summary>
	public GameObject axe;

	/// <summary>
	/// Serves two purposes: its position is where new or reused axes are placed, and its first
	/// child is the object that TakeAxe switches back on.
	/// </summary>
	public Transform axeParent;

	/// <summary>
	/// Static, so one list is shared by every instance of this class and its subclasses rather than
	/// kept per enemy. The first Start call creates it. Nothing in this class removes entries, so
	/// axes that have been destroyed stay in the list and GetAxeInstance skips them.
	/// </summary>
	protected static List<GameObject> axeInstances = null;

	
	/// <summary>
	/// Llamada al inicio
	/// </summary>
	void Awake () {
		// Turns off Unity's GUILayout pass for this behaviour, which only matters to OnGUI code.
		useGUILayout = false;
	}
	
	// initialization
	void Start () {
		// poolFX is inherited. The scene search by object name runs only when it is still unset,
		// so a value assigned earlier is kept. If no object named "PoolFX" exists, Find returns
		// null and the GetComponent call throws.
		if (poolFX == null) {
			poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();	
		}

		// Only the first instance to reach Start creates the list. Every later instance sees it is
		// non-null and appends to the same list.
		if (axeInstances == null) axeInstances = new List<GameObject>();
		
		// Requires a child named "Model" that has a legacy Animation component. Every clip lookup
		// by name in changeState goes through this reference, so a missing clip name there fails
		// at run time.
		animationController = transform.FindChild("Model").animation;

		// The event controller is read from the same "Model" child. initEventAnimation checks it
		// for null and registers events only when it exists.
		animationEventController = transform.FindChild("Model").GetComponent<AnimationEventController>();	
		
		// changeState reads enemy.state and writes enemy.timeSpecialMove. CreateAxe reads
		// enemy.enemyDamageDistance.
		enemy = GetComponent<EnemyIAController>();
		
		moveController = GetComponent<MoveEnemyController>();

		// Must come after animationEventController is assigned, because the override below skips
		// event registration when that field is still null.
		initEventAnimation();
	}

	// Override initEventAnimation
	public override void initEventAnimation(){

		// The base events are registered before the two added here.
		base.initEventAnimation ();

		// Delegate the method in AnimationEventController instance
		if(animationEventController != null){
			// Two events are placed at different points (4.4 and 6.5) of the same attack clip. How
			// the second argument is read is up to AddAnimationEvent.
			AddAnimationEvent("Ataque_Galo",4.4f);
			AddAnimationEvent("Ataque_Galo",6.5f);
		}
	}

	#region executor

	/// <summary>
	/// This is the method changeState passes to setAction for its attack clips. It starts a
	/// coroutine rather than spawning the axe directly, so the axe is not created inside the
	/// current call.
	/// </summary>
	public virtual void ThrowAxe() {
		StartCoroutine(CreateAxe());
	}

	/// <summary>
	/// Takes a free axe from the shared list, or creates one, sets its damage and places it, then
	/// hands TakeAxe to setAction.
	/// </summary>
	private IEnumerator CreateAxe() {
		// Waits one frame before doing anything, so the axe appears on the following frame at
		// wherever axeParent is at that moment.
		yield return null;

		// Returns null when the list is empty or every live axe in it is still active.
		GameObject instantAxe = GetAxeInstance();
		
		// No reusable axe, so a new one is made and added to the shared list for later throws.
		if(instantAxe == null){
			// Spawns at axeParent's position with no rotation. The "as" cast gives a GameObject
			// because the prefab is a GameObject.
			instantAxe = GameObject.Instantiate(axe, axeParent.position, Quaternion.identity) as GameObject;
			// New axes receive only the damage value, since Instantiate has already placed them at
			// axeParent.
			instantAxe.GetComponent<ThrowableObject>().SetDamage(enemy.enemyDamageDistance);
			// Once this axe is inactive again, any instance of this class can pick it up through
			// GetAxeInstance.
			axeInstances.Add(instantAxe);
		}else{
				// A reused axe is inactive, so it is switched back on before being configured.
				instantAxe.SetActive(true);
				// Reused axes are still wherever they were left, so this overload passes
				// axeParent's current position along with the damage.
				instantAxe.GetComponent<ThrowableObject>().SetDamage(enemy.enemyDamageDistance, axeParent.position);
		}

		// Hands TakeAxe to the inherited setAction, the same hook changeState uses to hand over
		// ThrowAxe.
		setAction(TakeAxe);

	}

	/// <summary>
	/// Scans the list in insertion order and returns the first live axe that is switched off. For
	/// example, with entries [destroyed, active, inactive] it returns the third one. It returns
	/// null for an empty list.
	/// </summary>
	protected GameObject GetAxeInstance(){
		foreach(GameObject element in axeInstances){
			// Unity's overloaded null check is true for destroyed objects, so axes destroyed
			// elsewhere are passed over instead of being reactivated.
			if(element != null && !element.activeSelf)return element;
		}
		return null;
	}

	/// <summary>
	/// Switches on the first child of axeParent. This requires axeParent to have at least one
	/// child; otherwise GetChild throws.
	/// </summary>
	public virtual void TakeAxe(){
		axeParent.GetChild(0).gameObject.SetActive(true);
	}
	
	#endregion

	#region animation control
	
	/**
	 * Metodo que controla los cambio de estado del enemigo y dependiendo
	 * de el estado previo y el estado actual ejecuta la animacion que esta
	 * relacionada con el estado actual
	 **/
	public override void changeState(){

		// changeState is a lookup keyed first on previousState and then on enemy.state. Each
		// matched pair plays a clip, records the new state and returns, so at most one branch runs
		// per call. If a pair is not listed (for example MOVE_IN_WALL to WAIT_FRONT_ENEMY),
		// nothing changes and previousState keeps its old value for the next call.
		if (previousState == EnemyIAController.ENEMY_STATE.MOVE_IN_WALL) {
			
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				
				// Every branch follows the same steps: set the target clip's speed to the
				// inherited offsetFrozen before the cross-fade starts, fade over 0.2 seconds,
				// store the clip name in currentAnimation, then record the state that was handled.
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				// previousState is written only inside a matched branch. This is what lets an
				// unlisted transition be retried against the old state on a later call.
				previousState = enemy.state;
				
				return;
				
			}
			else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				
				// Running uses a separate cycle clip from walking.
				animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Correr_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Correr_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				// MOVING_IN_LINE is animated with the same walk cycle as MOVING.
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				
				// Stun always uses this clip, whatever state it comes from.
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				
				currentAnimation = "Iddle_Stun_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}

		}
		
		//Cuando estoy en espera por un enemigo al frente
		if (previousState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
			
			//Paso a estado moviendo
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				// Leaving a wait behind another enemy. Walking in line resumes the walk cycle.
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING || enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				// Only MOVING arrives at this branch, because the branch above has already taken
				// MOVING_IN_LINE.
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				
				// A stunned enemy that was waiting goes straight to the stun clip.
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				
				currentAnimation = "Iddle_Stun_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				
				// The attack clip is the default. The special clip replaces it only when the
				// random roll falls below percSpecialAnimation.
				string animationName = "Ataque_Galo";
				
				// The integer overload of Random.Range excludes its maximum, so the roll is 0 to
				// 98. If percSpecialAnimation were 30, rolls 0 to 29 (30 of 99 outcomes) would
				// choose "Especial_General_Small". Any value of 99 or more always chooses it, and
				// 0 or less never does.
				int probability = UnityEngine.Random.Range(0,99);
				
				if(probability < percSpecialAnimation){
					animationName = "Especial_General_Small";
				}
				
				// The speed is set on whichever clip was chosen, since the name is only known
				// after the roll.
				animationController[animationName].speed = offsetFrozen;
				
				// The AI receives the chosen clip's length in seconds. AnimationState.length is
				// not scaled by the speed set just above.
				enemy.timeSpecialMove = animationController[animationName].length;
				
				// ThrowAxe is handed over whether the attack clip or the special clip was chosen.
				setAction(ThrowAxe);
				
				animationController.CrossFade(animationName,0.2f);
				
				currentAnimation = animationName;
				
				previousState = enemy.state;
				
				return;
				
			}
			
		}
		
		//Cuando estoy moviendome
		if (previousState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
			
			//Cambio a atacando un obstaculo
			if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				
				// Passes the inherited action field back to setAction instead of ThrowAxe before
				// the obstacle attack plays.
				setAction(action);
				
				// Obstacle attacks use a separate clip from the axe attack.
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				
				currentAnimation = "Ataque_01_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			//Paso a estado moviendo
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				
				// MOVING and MOVING_IN_LINE share the walk cycle, so only the recorded state
				// changes. No cross-fade runs and currentAnimation keeps its value.
				previousState = enemy.state;
				
				return;
				
			//Paso a estado de espera
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				
				// Waiting behind another enemy shows the idle clip.
				animationController["Iddle_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_General_Small",0.2f);
				
				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			//Pasoo estado movimiento especial
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				
				// The same random attack-or-special choice as the SPECIAL_MOVE branch that follows
				// WAIT_FRONT_ENEMY.
				string animationName = "Ataque_Galo";
				
				int probability = UnityEngine.Random.Range(0,99);
				
				if(probability < percSpecialAnimation){
					animationName = "Especial_General_Small";
				}
				
				animationController[animationName].speed = offsetFrozen;
				
				enemy.timeSpecialMove = animationController[animationName].length;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade(animationName,0.2f);
				
				currentAnimation = animationName;
				
				previousState = enemy.state;
				
				return;
				
			//Paso a estado de movimiento	
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				
				// This attack does not set enemy.timeSpecialMove. Only the SPECIAL_MOVE branches
				// and the INFINITY_SPECIAL_MOVE branches after STUN or INFINITY_IDDLE write it.
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade("Ataque_Galo",0.2f);
				
				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;
			
			//Paso a estado de movimiento	
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				
				// The static cover attack plays the same clip and hands over ThrowAxe in the same
				// way as COVER_MOVE.
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade("Ataque_Galo",0.2f);
				
				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;

			//Paso a estado de stun
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				
				// From walking in line, a stun interrupts whatever clip is playing.
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				
				currentAnimation = "Iddle_Stun_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			//Paso a estado de ataque infinito
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE) {
				
				// Starting the repeating attack from a walk in line plays the axe attack and hands
				// over ThrowAxe, but leaves timeSpecialMove untouched.
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade("Ataque_Galo",0.2f);
				
				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;
				
			}
			
		}
		
		//Cuando estoy moviendome
		if (previousState == EnemyIAController.ENEMY_STATE.MOVING) {
			
			//Cambio a atacando movimiento especial
			if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				
				// The walking-to-special-move case makes the same roll against
				// percSpecialAnimation and writes the chosen clip's length to timeSpecialMove.
				string animationName = "Ataque_Galo";
				
				int probability = UnityEngine.Random.Range(0,99);
				
				if(probability < percSpecialAnimation){
					animationName = "Especial_General_Small";
				}
				
				animationController[animationName].speed = offsetFrozen;
				
				enemy.timeSpecialMove = animationController[animationName].length;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade(animationName,0.2f);
				
				currentAnimation = animationName;
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				
				// As with the other obstacle branches, the current action field is handed back to
				// setAction.
				setAction(action);
				
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				
				currentAnimation = "Ataque_01_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL) {
				
				// Stopping at a small wall shows idle.
				animationController["Iddle_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_General_Small",0.2f);
				
				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
				
				// Stopping at a wall of enemies also shows idle. Only the RUN and STUN blocks pair
				// IN_ENEMY_WALL with the attack clip.
				animationController["Iddle_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_General_Small",0.2f);
				
				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				
				// Speeding up from walking switches to the run cycle.
				animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Correr_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Correr_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			//Para de correr
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				
				// Stopping behind another enemy while walking shows idle.
				animationController["Iddle_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_General_Small",0.2f);
				
				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			//Paso a estado de ataque	
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				
				// Cover movement begins with an axe attack and hands ThrowAxe to setAction.
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade("Ataque_Galo",0.2f);
				
				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;
				
			//Paso a estado de ataque	
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				
				// Static cover movement from walking also starts with an axe attack.
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade("Ataque_Galo",0.2f);
				
				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;

				
			//Paso a estado de stun
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				
				// A stun while walking switches to the stun clip.
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				
				currentAnimation = "Iddle_Stun_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				// The reverse of the MOVING_IN_LINE to MOVING case: the walk cycle keeps playing
				// and only the state record changes.
				previousState = enemy.state;
				
				return;
				
			}
			
		}
		
		//Cuando estoy corriendo
		if (previousState == EnemyIAController.ENEMY_STATE.RUN) {
			
			//Si colisiono con un obstaculo
			if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				
				// Hitting an obstacle while running starts the obstacle attack and hands the
				// current action back to setAction.
				setAction(action);
				
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				
				currentAnimation = "Ataque_01_General_Small";
				
				// The state is recorded as the constant DESTROY_OBSTACLE. Because enemy.state is
				// DESTROY_OBSTACLE in this branch, this is the same as recording enemy.state.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL) {
				
				// Running into a small wall is treated like an obstacle: same clip, same setAction
				// call.
				setAction(action);
				
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				
				currentAnimation = "Ataque_01_General_Small";
				
				// DESTROY_OBSTACLE is recorded instead of IN_MINI_WALL, so the next transition is
				// looked up in the DESTROY_OBSTACLE block. The MOVING block is never entered here.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
				
				// Running into a wall of enemies plays the axe attack clip, but setAction is not
				// called, so whatever action was handed over before stays in place.
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				animationController.CrossFade("Ataque_Galo",0.2f);
				
				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;
				
			//Para de correr	
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				
				// Slowing from a run back to a walk.
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";

				previousState = enemy.state;
				
				return;
				
			}
			
		}
		
		//Cuando estoy en estado movimiento especial
		if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
			
			//Cambio a moviendome
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				
				// Leaving a special move. Walking, running, stun, obstacle and wait are the only
				// exits listed.
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			//Corriendo	
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				
				// Going from a special move straight to running uses the run cycle.
				animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Correr_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Correr_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			//Paso a estado stun	
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				
				currentAnimation = "Iddle_Stun_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				
				// Same obstacle handling as the other blocks: the current action is handed back
				// before the clip starts.
				setAction(action);
				
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				
				currentAnimation = "Ataque_01_General_Small";
				
				// Recorded as the constant, which equals enemy.state in this branch.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				
				return;
				
			//Paso a estado de espera	
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				
				// Waiting after a special move shows idle.
				animationController["Iddle_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_General_Small",0.2f);
				
				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			
		}

		
		//Cuando estoy en estado destruir obstaculo
		if (previousState == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
			
			//Cambio a moviendome
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				
				// Leaving an obstacle attack. Only walking, walking in line, running and stun are
				// listed. Any other new state, such as SPECIAL_MOVE, leaves the obstacle clip
				// playing and previousState unchanged.
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {

				// Running again after breaking an obstacle.
				animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;

				animationController.CrossFade("Ciclo_Correr_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Correr_General_Small";

				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				
				// A stun during an obstacle attack switches to the stun clip.
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				
				currentAnimation = "Iddle_Stun_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			
		}
		

		
		// HIT has one of the widest lists of exits in this table, covering normal movement,
		// attacks, cover and the repeating-attack states.
		if (previousState == EnemyIAController.ENEMY_STATE.HIT) {

			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				
				// Walking again after being hit.
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				
				animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Correr_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Correr_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				
				// The same roll as the other SPECIAL_MOVE branches: 0 to 98, compared with
				// percSpecialAnimation.
				string animationName = "Ataque_Galo";
				
				int probability = UnityEngine.Random.Range(0,99);
				
				if(probability < percSpecialAnimation){
					animationName = "Especial_General_Small";
				}
				
				animationController[animationName].speed = offsetFrozen;
				
				enemy.timeSpecialMove = animationController[animationName].length;
				
				// The axe throw is handed over for the attack clip and the special clip alike.
				setAction(ThrowAxe);
				
				animationController.CrossFade(animationName,0.2f);
				
				currentAnimation = animationName;
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				
				// The obstacle attack after a hit also hands the current action back to setAction.
				setAction(action);
				
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				
				currentAnimation = "Ataque_01_General_Small";
				
				// Recorded as the constant, which equals enemy.state here.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			//Paso a estado de movimiento	
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				
				// Static cover movement after a hit starts with an axe attack.
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade("Ataque_Galo",0.2f);
				
				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;
			
			//Paso a estado de iddle	
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
				
				// COVER_STATIC_IDDLE uses the general idle clip.
				animationController["Iddle_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_General_Small",0.2f);
				
				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
			
			//Paso a estado de ataque infinito
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE) {
				
				// The repeating attack after a hit hands over ThrowAxe without setting
				// timeSpecialMove, unlike the STUN and INFINITY_IDDLE versions.
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade("Ataque_Galo",0.2f);
				
				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;
			
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_IDDLE) {

				// The idle phase of the repeating attack uses the general idle clip.
				animationController["Iddle_General_Small"].speed = offsetFrozen;

				animationController.CrossFade("Iddle_General_Small",0.2f);
				
				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				
				// A stun after a hit switches to the stun clip.
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				
				currentAnimation = "Iddle_Stun_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				
				// Waiting after a hit shows idle.
				animationController["Iddle_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_General_Small",0.2f);
				
				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			
		}
		
		//Cuando me han hecho danio
		if (previousState == EnemyIAController.ENEMY_STATE.HIT_CRITICAL) {

			//Cambio a moviendome
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				
				// HIT_CRITICAL lists exactly the same exits as HIT and plays the same clips. The
				// only difference is that its obstacle branch records enemy.state directly.
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {

				animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;

				animationController.CrossFade("Ciclo_Correr_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Correr_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				
				// The same attack-or-special roll. For example, a roll of 45 with
				// percSpecialAnimation of 50 picks "Especial_General_Small".
				string animationName = "Ataque_Galo";
				
				int probability = UnityEngine.Random.Range(0,99);
				
				if(probability < percSpecialAnimation){
					animationName = "Especial_General_Small";
				}
				
				animationController[animationName].speed = offsetFrozen;
				
				enemy.timeSpecialMove = animationController[animationName].length;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade(animationName,0.2f);
				
				currentAnimation = animationName;
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				
				// The current action is handed back to setAction before the obstacle attack.
				setAction(action);
				
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				
				currentAnimation = "Ataque_01_General_Small";
				
				// Here enemy.state is recorded directly. Both forms store DESTROY_OBSTACLE.
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			//Paso a estado de movimiento	
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				
				// Static cover attack after a critical hit.
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade("Ataque_Galo",0.2f);
				
				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;
			//Paso a estado de iddle	
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
				
				animationController["Iddle_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_General_Small",0.2f);
				
				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
			
			//Paso a estado de ataque infinito
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE) {
				
				// The repeating attack after a critical hit does not set timeSpecialMove.
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade("Ataque_Galo",0.2f);
				
				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_IDDLE) {

				// Idle during the repeating attack.
				animationController["Iddle_General_Small"].speed = offsetFrozen;

				animationController.CrossFade("Iddle_General_Small",0.2f);
				
				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				
				// A stun after a critical hit.
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				
				currentAnimation = "Iddle_Stun_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				
				// Waiting after a critical hit.
				animationController["Iddle_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_General_Small",0.2f);
				
				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			
		}
		
		// Leaving a wall of enemies. Only movement and stun exits are listed. SPECIAL_MOVE, for
		// example, is not matched here.
		if (previousState == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {

			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				
				// Walking again once the wall of enemies is gone.
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				
				// Running again after the wall.
				animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Correr_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Correr_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				
				// A stun while at the wall.
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				
				currentAnimation = "Iddle_Stun_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			
		}
		
		// Leaving cover movement. Only the walk, run, walk-in-line and stun exits are listed, so
		// the attack clip started on entry keeps playing until one of them happens.
		if (previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE) {

			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				
				// Walking again after the cover attack.
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
			
				// Running after cover movement.
				animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;
			
				animationController.CrossFade("Ciclo_Correr_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Correr_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				
				// A stun during cover movement.
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				
				currentAnimation = "Iddle_Stun_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			
		}
		
		//Cuando estoy en ataque estatico
		if (previousState == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {

			// The static cover attack can go back to its idle, be stunned, or return to walking.
			if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
				
				// Switching between COVER_STATIC_MOVE and COVER_STATIC_IDDLE alternates the attack
				// clip and the idle clip.
				animationController["Iddle_General_Small"].speed = offsetFrozen;

				animationController.CrossFade("Iddle_General_Small",0.2f);
				
				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				
				// A stun during the static cover attack.
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				
				currentAnimation = "Iddle_Stun_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				
				// Leaving static cover to walk.
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			
		}
		
		// From static cover idle, entering COVER_STATIC_MOVE plays the axe attack again and hands
		// over ThrowAxe, so alternating these two states repeats the throw.
		if (previousState == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {

			if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				
				// The same clip and action handover as every other COVER_STATIC_MOVE entry.
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade("Ataque_Galo",0.2f);
				
				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;
				
			//Cambio a moviendome
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				
				// Leaving static cover idle to walk.
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);

				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				
				// A stun during static cover idle.
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				
				currentAnimation = "Iddle_Stun_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			
		}
		//Cuando estoy en estado stun
		if (previousState == EnemyIAController.ENEMY_STATE.STUN) {

			//Paso a estado moviendo
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				// STUN has the longest list of exits, because a stun can interrupt most states and
				// the enemy may resume any of them afterwards.
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				
				// Recovering into a wait behind another enemy shows idle.
				animationController["Iddle_General_Small"].speed = offsetFrozen;

				animationController.CrossFade("Iddle_General_Small",0.2f);
				
				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				
				animationController["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ciclo_Caminar_General_Small",0.2f);
				
				currentAnimation = "Ciclo_Caminar_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				
				// The same attack-or-special roll used by every SPECIAL_MOVE branch, with the
				// chosen clip's length written to timeSpecialMove.
				string animationName = "Ataque_Galo";
				
				int probability = UnityEngine.Random.Range(0,99);
				
				if(probability < percSpecialAnimation){
					animationName = "Especial_General_Small";
				}
				
				animationController[animationName].speed = offsetFrozen;
				
				enemy.timeSpecialMove = animationController[animationName].length;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade(animationName,0.2f);
				
				currentAnimation = animationName;
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				
				// Unlike the other obstacle branches, setAction is not called before this obstacle
				// attack.
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				
				currentAnimation = "Ataque_01_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
				
				// Recovering into a wall of enemies plays the axe attack without calling
				// setAction, the same as the RUN block.
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				animationController.CrossFade("Ataque_Galo",0.2f);
				
				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;
				
			//Paso a estado de movimiento	
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				
				// Recovering into cover movement starts with an axe attack.
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade("Ataque_Galo",0.2f);
				
				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;
				
			//Paso a estado de iddle	
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
				
				// Recovering into static cover idle.
				animationController["Iddle_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_General_Small",0.2f);
				
				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			//Paso a estado de movimiento estatico	
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				
				// Recovering into the static cover attack.
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade("Ataque_Galo",0.2f);
				
				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;
				
			//Paso a estado de ataque infinito
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE) {
				
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				// This repeating-attack entry writes the attack clip's length to timeSpecialMove,
				// as the INFINITY_IDDLE block does further down.
				enemy.timeSpecialMove = animationController["Ataque_Galo"].length;
				
				setAction(ThrowAxe);
				
				animationController.CrossFade("Ataque_Galo",0.2f);

				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_IDDLE) {
				
				// Recovering into the idle phase of the repeating attack.
				animationController["Iddle_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_General_Small",0.2f);
				
				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			
		}
		
		//Cuando estoy en ataque infinito
		if (previousState == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE) {
			
			// The repeating attack can only move to its idle phase or to stun. Any other state is
			// ignored and the attack clip keeps playing.
			if (enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_IDDLE) {
				
				// Switching to the idle phase leaves any pending action as it was, since setAction
				// is not called.
				animationController["Iddle_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_General_Small",0.2f);

				currentAnimation = "Iddle_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				
				// A stun during the repeating attack.
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				
				currentAnimation = "Iddle_Stun_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			
		}
		
		// The idle phase of the repeating attack. Going back to INFINITY_SPECIAL_MOVE starts the
		// next throw, so alternating these two blocks repeats the attack.
		if (previousState == EnemyIAController.ENEMY_STATE.INFINITY_IDDLE) {
			
			//Paso a estado de ataque infinito
			if (enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE) {
				
				animationController["Ataque_Galo"].speed = offsetFrozen;
				
				// The clip length is given to the AI on every repeat, since each pass through here
				// re-enters this branch.
				enemy.timeSpecialMove = animationController["Ataque_Galo"].length;
				
				// ThrowAxe is handed over again for each repeat, and CreateAxe reuses an inactive
				// axe from the shared list when one exists.
				setAction(ThrowAxe);
				
				animationController.CrossFade("Ataque_Galo",0.2f);
				
				currentAnimation = "Ataque_Galo";
				
				previousState = enemy.state;
				
				return;

			//Paso a estado de stun
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				
				// A stun during the idle phase of the repeating attack.
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				
				currentAnimation = "Iddle_Stun_General_Small";
				
				previousState = enemy.state;
				
				return;
				
			}
			
		}
		
	}
	#endregion
	
}
