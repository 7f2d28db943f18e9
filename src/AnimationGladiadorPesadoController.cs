/*
 * Plays the animations of a heavy gladiator enemy on the legacy Animation component of its "Model"
 * child, choosing the clip from the enemy AI's state. Start gathers the components that the
 * inherited members rely on, then changeState compares the last state it handled (previousState)
 * with the AI's current state (enemy.state). Each handled pair cross-fades one clip over 0.2
 * seconds at the speed in offsetFrozen, then records the clip in currentAnimation and the state in
 * previousState. For a special move it picks one of two clips at random and reports that clip's
 * length back to the enemy controller.
 */
using UnityEngine;

/// <summary>
/// Reuses the fields and helpers of AnimationVikingoGrandeController (poolFX, previousState,
/// currentAnimation, offsetFrozen, action, setAction, initEventAnimation) and replaces only the
/// start-up wiring and the table of state-to-clip transitions with this enemy's clip names.
/// </summary>
public class AnimationGladiadorPesadoController : AnimationVikingoGrandeController {

	// Use this for initialization
	void Awake () {
		// Turning off the GUI layout pass skips the layout work Unity would otherwise do for this
		// behaviour's OnGUI.
		useGUILayout = false;
	}
	
	// Use this for initialization
	void Start () {
		// poolFX is only looked up when it is still null, so a value already assigned keeps
		// priority; otherwise a scene object named "PoolFX" with a PoolFX component must exist or
		// this line throws.
		if(poolFX==null){
			
			poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
			
		}
		
		// The clips live on a child transform named "Model", not on the root; if that child is
		// missing, this line and the next throw, and changeState would have no animation to drive.
		animationController = transform.FindChild("Model").animation;
		// The event controller also comes from the Model child, because animation events fire on
		// the object that owns the Animation component.
		animationEventController = transform.FindChild("Model").GetComponent<AnimationEventController>();
		// enemy supplies the state that changeState reads and receives timeSpecialMove;
		// moveController sits on the same root object.
		enemy = GetComponent<EnemyIAController>();
		moveController = GetComponent<MoveEnemyController>();
		
		// Runs last because the inherited setup may need animationController and
		// animationEventController, which were assigned just above.
		initEventAnimation();
	}
	
	/// <summary>
	/// Acts only on listed (previousState, enemy.state) pairs; for any other pair it changes
	/// neither the animation nor previousState, so an unlisted state leaves the old clip running
	/// and the same previous state is tested on the next call. Each handled pair follows one
	/// pattern: set the clip speed to offsetFrozen, cross-fade over 0.2 seconds, store the clip
	/// name in currentAnimation, and store the new state. Every clip name used here must exist on
	/// the Model's Animation component, or the indexer yields no state and setting its speed
	/// throws.
	/// </summary>
	public override void changeState(){				
		
		// NONE is the starting value of previousState, so this branch chooses the first clip; only
		// walking, running, moving in line and stun can start the machine from here.
		if(previousState==EnemyIAController.ENEMY_STATE.NONE){
			
			// MOVING, RUN and MOVING_IN_LINE all map to the same walking cycle for this enemy, so
			// they differ only in the state stored afterwards.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING){

				// Speed is set before the cross-fade so the clip starts at the current time scale
				// (offsetFrozen) rather than at its previous speed.
				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				// A 0.2 second cross-fade blends out whatever clip was playing, so the switch is
				// not a hard cut.
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				// Storing the state that was just handled makes the next call choose its branch by
				// this state.
				previousState = enemy.state;
				
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN){

				// Stun uses its own damage clip and can be entered from almost every previous
				// state listed below.
				animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Danio_Stun_General_Grande",0.2f);
				currentAnimation = "Danio_Stun_General_Grande";
				
				previousState = enemy.state;
				
				
			}		
			
			

		}else if(previousState==EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY){
			
			// After waiting behind another enemy, moving in line or walking resumes the walk
			// cycle, stun plays the damage clip, and a special move takes the random path below.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING || enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN){

				animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Danio_Stun_General_Grande",0.2f);
				currentAnimation = "Danio_Stun_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE){
				
				// The default special clip; replaced below with the laugh clip on a random roll.
				string specialAnimation = "Special_GladiadorPesado";
				
				// Random.Range with integers excludes the upper bound, so this yields 0 to 98 (99
				// outcomes).
				int percAnimation = Random.Range(0,99);
				
				// Example: with percSpecialAnimation = 30, rolls 0 to 29 pick the laugh, which is
				// 30 of 99 outcomes; a value of 0 or less always keeps the special clip.
				if(percAnimation<percSpecialAnimation){
					
					specialAnimation = "Risa_General_Grande";

				}

				animationController[specialAnimation].speed = offsetFrozen;
				// Hands the chosen clip's length back to the AI controller, so how long the
				// special move lasts depends on which of the two clips the roll picked.
				enemy.timeSpecialMove = animationController[specialAnimation].length;
				animationController.CrossFade(specialAnimation,0.2f);
				currentAnimation = specialAnimation;
				
				previousState = enemy.state;
				
			}
			
			
			
		}else if(previousState==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){
			
			// From moving in line, running into an obstacle starts the attack clip.
			if(enemy.state==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE){	
				// setAction runs with the inherited action value before the attack clip starts, on
				// each path into the attack except the one from STUN.
				setAction(action);
				animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Sin_Escudo_Grande",0.2f);
				currentAnimation = "Ataque_Sin_Escudo_Grande";
				
				previousState = enemy.state;
				
				
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING){
								
				// Only the stored state changes: walking and moving in line both play the same
				// walk cycle, so no cross-fade is needed.
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY){

				// Waiting behind another enemy plays this enemy's idle clip.
				animationController["Iddle_GladiadorPesado"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_GladiadorPesado",0.2f);
				currentAnimation = "Iddle_GladiadorPesado";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_MOVE){

				// COVER_MOVE reuses the special clip but, unlike SPECIAL_MOVE, does not set
				// timeSpecialMove.
				animationController["Special_GladiadorPesado"].speed = offsetFrozen;
				animationController.CrossFade("Special_GladiadorPesado",0.2f);
				currentAnimation = "Special_GladiadorPesado";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN){

				animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Danio_Stun_General_Grande",0.2f);
				currentAnimation = "Danio_Stun_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE){
				
				// Same random choice and duration hand-off as in the WAIT_FRONT_ENEMY branch.
				string specialAnimation = "Special_GladiadorPesado";
				
				int percAnimation = Random.Range(0,99);
				
				if(percAnimation<percSpecialAnimation){
					
					specialAnimation = "Risa_General_Grande";

				}

				animationController[specialAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[specialAnimation].length;
				animationController.CrossFade(specialAnimation,0.2f);
				currentAnimation = specialAnimation;
				
				previousState = enemy.state;
			}
			
		}else if(previousState==EnemyIAController.ENEMY_STATE.MOVING){
			
			// MOVING has the most outgoing transitions: special move, obstacles, mini walls, enemy
			// walls, running, waiting, cover, stun and moving in line.
			if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE){
				
				string specialAnimation = "Special_GladiadorPesado";
				
				int percAnimation = Random.Range(0,99);
				
				if(percAnimation<percSpecialAnimation){
					
					specialAnimation = "Risa_General_Grande";

				}

				animationController[specialAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[specialAnimation].length;
				animationController.CrossFade(specialAnimation,0.2f);
				currentAnimation = specialAnimation;
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE){	
				// Attack on an obstacle, preceded by setAction with the inherited action.
				setAction(action);
				animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Sin_Escudo_Grande",0.2f);
				currentAnimation = "Ataque_Sin_Escudo_Grande";
				
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL){
				// A mini wall is handled exactly like an obstacle: same setAction call and same
				// attack clip.
				setAction(action);
				animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Sin_Escudo_Grande",0.2f);
				currentAnimation = "Ataque_Sin_Escudo_Grande";
				
				// Stores DESTROY_OBSTACLE rather than IN_MINI_WALL, so the next call goes through
				// the DESTROY_OBSTACLE branch, which leads back to walking, running or stun; no
				// branch tests IN_MINI_WALL as the previous state.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL){

				// Reaching an enemy wall plays the special clip without the random laugh and
				// without setting timeSpecialMove.
				animationController["Special_GladiadorPesado"].speed = offsetFrozen;
				animationController.CrossFade("Special_GladiadorPesado",0.2f);
				currentAnimation = "Special_GladiadorPesado";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.RUN){

				// RUN shares the walk cycle; only the stored state differs.
				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY){

				animationController["Iddle_GladiadorPesado"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_GladiadorPesado",0.2f);
				currentAnimation = "Iddle_GladiadorPesado";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_MOVE){

				animationController["Special_GladiadorPesado"].speed = offsetFrozen;
				animationController.CrossFade("Special_GladiadorPesado",0.2f);
				currentAnimation = "Special_GladiadorPesado";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN){

				animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Danio_Stun_General_Grande",0.2f);
				currentAnimation = "Danio_Stun_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){
				
				// Walking to moving in line keeps the walk cycle already playing and only updates
				// the record.
				previousState = enemy.state;
				
				
			}
			
		}else if(previousState==EnemyIAController.ENEMY_STATE.RUN){
			
			// From running, obstacles and mini walls both lead to the attack and are stored as
			// DESTROY_OBSTACLE.
			if(enemy.state==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE){	
				setAction(action);
				animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Sin_Escudo_Grande",0.2f);
				currentAnimation = "Ataque_Sin_Escudo_Grande";
				
				// Here enemy.state is already DESTROY_OBSTACLE, so this is the same value the
				// other branches store with enemy.state.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL){
				setAction(action);
				animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Sin_Escudo_Grande",0.2f);
				currentAnimation = "Ataque_Sin_Escudo_Grande";
				
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL){
				
				// From running, hitting an enemy wall plays the special clip.
				animationController["Special_GladiadorPesado"].speed = offsetFrozen;
				animationController.CrossFade("Special_GladiadorPesado",0.2f);
				currentAnimation = "Special_GladiadorPesado";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING){
				
				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}
			
		}else if(previousState==EnemyIAController.ENEMY_STATE.SPECIAL_MOVE){
			
			// After a special move the enemy can walk, run, be stunned, attack an obstacle, wait
			// or move in line; another special move straight away is not handled here.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.RUN){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN){

				animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Danio_Stun_General_Grande",0.2f);
				currentAnimation = "Danio_Stun_General_Grande";
				
				previousState = enemy.state;
				
			
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE){	
				// setAction again precedes the attack clip.
				setAction(action);
				animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Sin_Escudo_Grande",0.2f);
				currentAnimation = "Ataque_Sin_Escudo_Grande";
				
				// Stored as DESTROY_OBSTACLE so the exit from the attack follows the
				// DESTROY_OBSTACLE branch below.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY){

				animationController["Iddle_GladiadorPesado"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_GladiadorPesado",0.2f);
				currentAnimation = "Iddle_GladiadorPesado";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}
			
		}else if(previousState==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE){
			
			// Leaving the obstacle attack: walking, moving in line and running return to the walk
			// cycle, and stun interrupts it.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){
				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.RUN){
				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN){

				animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Danio_Stun_General_Grande",0.2f);
				currentAnimation = "Danio_Stun_General_Grande";
				
				previousState = enemy.state;
				
				
			}
			
		}else if(previousState==EnemyIAController.ENEMY_STATE.HIT){
			
			// HIT does not choose a clip in this method; this branch only picks the clip that
			// follows a hit, with the same choices as a special-move exit plus a new special move.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.RUN){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE){
				
				string specialAnimation = "Special_GladiadorPesado";
				
				// Same 0 to 98 roll against percSpecialAnimation as the other special-move
				// branches.
				int percAnimation = Random.Range(0,99);
				
				if(percAnimation<percSpecialAnimation){
					
					specialAnimation = "Risa_General_Grande";

				}
				
				animationController[specialAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[specialAnimation].length;
				animationController.CrossFade(specialAnimation,0.2f);
				currentAnimation = specialAnimation;
				
				previousState = enemy.state;
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE){	
				setAction(action);
				animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Sin_Escudo_Grande",0.2f);
				currentAnimation = "Ataque_Sin_Escudo_Grande";
				
				// The attack is recorded as DESTROY_OBSTACLE so the next call takes that branch.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){
				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN){

				animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Danio_Stun_General_Grande",0.2f);
				currentAnimation = "Danio_Stun_General_Grande";
				
				previousState = enemy.state;
				
			
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY){

				animationController["Iddle_GladiadorPesado"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_GladiadorPesado",0.2f);
				currentAnimation = "Iddle_GladiadorPesado";
				
				previousState = enemy.state;
				
				
			}
			
		}else if(previousState==EnemyIAController.ENEMY_STATE.HIT_CRITICAL){
			
			// HIT_CRITICAL handles the same follow-up states as HIT, with the same clips.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN){
				
				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE){
				
				// Random choice between the special and laugh clips, with its length passed to the
				// enemy as timeSpecialMove.
				string specialAnimation = "Special_GladiadorPesado";
				
				int percAnimation = Random.Range(0,99);
				
				if(percAnimation<percSpecialAnimation){
					
					specialAnimation = "Risa_General_Grande";

				}

				animationController[specialAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[specialAnimation].length;
				animationController.CrossFade(specialAnimation,0.2f);
				currentAnimation = specialAnimation;
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE){	
				setAction(action);
				animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Sin_Escudo_Grande",0.2f);
				currentAnimation = "Ataque_Sin_Escudo_Grande";
				
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){
				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN){

				animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Danio_Stun_General_Grande",0.2f);
				currentAnimation = "Danio_Stun_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY){

				animationController["Iddle_GladiadorPesado"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_GladiadorPesado",0.2f);
				currentAnimation = "Iddle_GladiadorPesado";
				
				previousState = enemy.state;
				
				
			}
			
		}else if(previousState==EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL){
			
			// From an enemy wall, walking or running restores the walk cycle.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN){
				
				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}

			
			// This check is a separate if, not an else-if, but it tests the same enemy.state, so
			// at most one of the two chains matches on a call.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN){

				animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Danio_Stun_General_Grande",0.2f);
				currentAnimation = "Danio_Stun_General_Grande";
				
				previousState = enemy.state;
				
			
				
			}
			
		}else if(previousState==EnemyIAController.ENEMY_STATE.COVER_MOVE){
			
			// Leaving cover mirrors leaving an enemy wall: walking, running and moving in line
			// play the walk cycle, and stun plays the damage clip.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN){
				
				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}

			
			// Separate if on the same enemy.state; a state handled by the chain above cannot also
			// match here.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN){

				animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Danio_Stun_General_Grande",0.2f);
				currentAnimation = "Danio_Stun_General_Grande";
				
				previousState = enemy.state;
				
			
				
			}
			
		}else if(previousState==EnemyIAController.ENEMY_STATE.STUN){
			// Recovery from stun accepts the widest set of next states, including the two static
			// cover states that no other branch handles.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY){

				animationController["Iddle_GladiadorPesado"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_GladiadorPesado",0.2f);
				currentAnimation = "Iddle_GladiadorPesado";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING){

				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE){
				
				// Special move after a stun uses the same weighted random pick and duration
				// hand-off.
				string specialAnimation = "Special_GladiadorPesado";
				
				int percAnimation = Random.Range(0,99);
				
				if(percAnimation<percSpecialAnimation){
					
					specialAnimation = "Risa_General_Grande";

				}

				animationController[specialAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[specialAnimation].length;
				animationController.CrossFade(specialAnimation,0.2f);
				currentAnimation = specialAnimation;
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE){	

				// Unlike the other paths into the attack clip, this one does not call setAction
				// and stores enemy.state (DESTROY_OBSTACLE) directly.
				animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Sin_Escudo_Grande",0.2f);
				currentAnimation = "Ataque_Sin_Escudo_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL){

				// Enemy walls and cover moves after a stun both play the special clip.
				animationController["Special_GladiadorPesado"].speed = offsetFrozen;
				animationController.CrossFade("Special_GladiadorPesado",0.2f);
				currentAnimation = "Special_GladiadorPesado";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_MOVE){

				animationController["Special_GladiadorPesado"].speed = offsetFrozen;
				animationController.CrossFade("Special_GladiadorPesado",0.2f);
				currentAnimation = "Special_GladiadorPesado";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE){

				// The static cover states play the walking cycle here; because previousState
				// becomes this state and no branch tests it as a previous state, later calls
				// change nothing until previousState is set elsewhere.
				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE){

				// Same walking clip for the moving variant of static cover, with the same effect
				// on later calls.
				animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
				animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande",0.2f);
				currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
				
				previousState = enemy.state;
				
				
			}
			
		}
		
	}

	
}
