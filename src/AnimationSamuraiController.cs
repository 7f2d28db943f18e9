/*
 * Drives the legacy Animation component on this enemy's child "Model" from the state held by
 * EnemyIAController, using this enemy's own clip names on top of the
 * AnimationLegionarioRomanoController base. Start gathers the component references and then
 * registers three events on the attack clip; both other methods read those references, so Start
 * has to have run first. onceAnimation handles one-off reactions (death, hit, critical hit,
 * deflect) by starting the base launchAnimation coroutine with a callback that moves the enemy to
 * its next state. changeState crossfades clips by looking up the pair formed by previousState and
 * the enemy's current state. previousState links the two: onceAnimation sets it to DEAD, HIT,
 * HIT_CRITICAL or DEFLECT, and changeState then uses that value as the key for the next
 * transition.
 */
using UnityEngine;

/// <summary>
/// Overrides the base initEventAnimation, onceAnimation and changeState, and uses the inherited
/// fields (animationController, enemy, previousState, currentAnimation, offsetFrozen, the hit and
/// death flags) as its shared state.
/// </summary>
public class AnimationSamuraiController : AnimationLegionarioRomanoController {

	/// <summary>
	/// Stays null until Start runs, and is used only by the deflect reaction in onceAnimation.
	/// </summary>
	private SoundController soundController = null;

	/// <summary>
	/// Turning off useGUILayout lets Unity skip the GUILayout pass for this behaviour's OnGUI.
	/// </summary>
	void Awake(){
		
		useGUILayout = false;
	}

	/// <summary>
	/// Gathers references in a fixed order and registers the animation events last, because
	/// initEventAnimation checks animationEventController, which is only assigned here.
	/// </summary>
	void Start () {

		// poolFX is also read as AnimationEnemyController.poolFX, so it is a static field shared
		// by every enemy. Only the first instance to start searches the scene for the "PoolFX"
		// object, and later ones reuse what it found; a missing object makes this line throw.
		if(poolFX == null){
			
			poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>(); 
		}
		
		soundController = GetComponent<SoundController>();

		// Both the Animation and the AnimationEventController come from the child named "Model",
		// not from this object.
		animationController = transform.FindChild("Model").animation;
		animationEventController = transform.FindChild("Model").GetComponent<AnimationEventController>();

		enemy = GetComponent<EnemyIAController>();
		moveController = GetComponent<MoveEnemyController>();
		// Runs after animationEventController is assigned, so its null check sees the real
		// component.
		initEventAnimation();
	}

	/// <summary>
	/// Registers three events on the "Ataque_Samurai" clip through the base AddAnimationEvent,
	/// passing 0.375f, 0.55f and 1.5f as given. Nothing is registered when the model has no
	/// AnimationEventController.
	/// </summary>
	public override void initEventAnimation(){

		if(animationEventController != null){
			// The three calls use one clip and three ascending times, so the attack clip carries
			// three events.
			AddAnimationEvent("Ataque_Samurai", (0.375f));
			AddAnimationEvent("Ataque_Samurai", (0.55f));
			AddAnimationEvent("Ataque_Samurai", (1.5f));
		}
	}

	/// <summary>
	/// Chooses a one-off reaction from the enemy's state, in this priority: death first, then HIT,
	/// HIT_CRITICAL and DEFLECT. Any other state does nothing here.
	/// </summary>
	public override void onceAnimation(){

		// Si estamos muertos, ejecutamos la animación
		if(enemy.IsDead){
			// changeState has no branch keyed on DEAD, so once this is set it plays no further
			// clips for this enemy.
			previousState = EnemyIAController.ENEMY_STATE.DEAD;

			string deadAnimation = string.Empty;

			// Normal, stun and poison deaths share one generic death clip; the elemental types get
			// their own fatality clip and effect.
			if(typeOfDead == Damage.TYPE.NORMAL ||
			   typeOfDead == Damage.TYPE.STUN ||
			   typeOfDead == Damage.TYPE.POISON){

				deadAnimation = "Muerte_01_General_Mediano";
				
			}else if(typeOfDead == Damage.TYPE.FIRE){
				deadAnimation = "Fatality_Fire_Mediano";
				// The fire fatality also starts the base PlayEffectFire coroutine with 3.25f; the
				// electric case below does the same with PlayEffectElectric and 1.6f.
				StartCoroutine(PlayEffectFire(3.25f));
				
			}else if(typeOfDead == Damage.TYPE.ELECTRIC){
				deadAnimation = "Fatality_Electric_Mediano";
				StartCoroutine(PlayEffectElectric(1.6f));

			}else if(typeOfDead == Damage.TYPE.ICE){

				// Ice is the only death that crossfades directly, without launchAnimation. It
				// therefore gets no DESTROY callback, and the state goes to FROZEN_DEAD instead.
				deadAnimation = "Fatality_Ice_Mediano";
				
				// Like every clip this class plays, the speed is set to offsetFrozen before the
				// crossfade, so the clip starts at that rate.
				animationController[deadAnimation].speed = this.offsetFrozen;
				animationController.CrossFade(deadAnimation, 0.2f);
				
				currentAnimation = deadAnimation;

				enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.FROZEN_DEAD);

			}else if(typeOfDead == Damage.TYPE.EXPLOSIVE){

				// The explosive death assigns no clip name. It only plays the SKULL_EXPLODE_SMALL
				// effect from the shared pool at the enemy's current position, with 2f.
				AnimationEnemyController.poolFX.Play(PoolFX.FX_TYPE.SKULL_EXPLODE_SMALL, transform.position, 2f);
			}

			// Every death type except ice, including explosive and any type not listed above, goes
			// through launchAnimation, whose callback moves the enemy to DESTROY.
			if(typeOfDead != Damage.TYPE.ICE){

				StartCoroutine(launchAnimation(deadAnimation, () => {
					enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.DESTROY);
				}, 0.2f));
			}
			
		// En caso contrario, es que estamos recibiendo daño
		}else if(enemy.state == EnemyIAController.ENEMY_STATE.HIT){

			// Si ó todo ha ido bien, el jugador está lanzando un pararyo
			// Tenemos que recuperar la exclamación
			if(previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE){
				// Coming from SPECIAL_MOVE, COVER_MOVE, STUN or NONE, a hit calls ResetTimeMoving.
				// Any other previous state, for example MOVING or HIT, leaves the moving timer as
				// it was.
				enemy.ResetTimeMoving();
				
			// En caso contrario, si estamos en cover, reseteamos el temporizador de la exclamación
			}else if(previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE ||
			         previousState == EnemyIAController.ENEMY_STATE.STUN ||
			         previousState == EnemyIAController.ENEMY_STATE.NONE ){
				
				enemy.ResetTimeMoving();
			}

			// Set before the clip is launched, so that changeState uses the HIT table when the
			// enemy's state changes after the hit.
			previousState = EnemyIAController.ENEMY_STATE.HIT;
			
			string hitAnimation = "Danio_01_General_Mediano";

			// A tower hit takes priority over a shield hit. hitFromTower is cleared here, so it
			// affects only one hit; hitInShield is not cleared in this method.
			if(hitFromTower){

				hitAnimation = "Danio_Torre_General_Mediano";
				hitFromTower = false;
				
			}else if(hitInShield){
				hitAnimation = "Danio_05_Escudo_General_Mediano";
			}

			// Stays true from launch until the callback runs, marking that a hit reaction is still
			// waiting to hand control back.
			waitingReturnAnimation = true;

			StartCoroutine(launchAnimation(hitAnimation, () => {

				waitingReturnAnimation = false;

				// The callback restores the state returned by GetLastValidState, called with STOP
				// for both arguments, and clears the waiting flag first.
				enemy.ChangeStateTo(
					enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.STOP, EnemyIAController.ENEMY_STATE.STOP)
					);
			}, 0.2f));

		}else if(enemy.state == EnemyIAController.ENEMY_STATE.HIT_CRITICAL){

			// Si ó todo ha ido bien, el jugador está lanzando un pararyo
			// Tenemos que recuperar la exclamación
			if(previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE){
				// Unlike a normal hit, a critical hit calls ResetTimeMoving only when the previous
				// state was SPECIAL_MOVE.
				enemy.ResetTimeMoving();
			}

			previousState = EnemyIAController.ENEMY_STATE.HIT_CRITICAL;

			waitingReturnAnimation = true;

			// Same launch pattern as the normal hit, with the fixed clip
			// "Danio_02_General_Mediano" and no tower or shield variants.
			StartCoroutine(launchAnimation("Danio_02_General_Mediano", () => {

				waitingReturnAnimation = false;

				enemy.ChangeStateTo(
					enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.STOP, EnemyIAController.ENEMY_STATE.STOP)
					);
			}, 0.2f));

		}else if(enemy.state == EnemyIAController.ENEMY_STATE.DEFLECT){
			
			// Marks DEFLECT so that changeState handles the SPECIAL_MOVE this reaction's callback
			// sets.
			previousState = EnemyIAController.ENEMY_STATE.DEFLECT;

			int value = Random.Range(1, 10);

			// This is the only use of soundController. If Start found no SoundController on this
			// object, this call throws.
			soundController.PlayGroupRandom(3, 1f);

			string deflectAnimation = "Rechazo_03_Samurai";
			if(value >= 5){
				deflectAnimation = "Rechazo_03_Samurai";
			}

			// Starts with 0f instead of the 0.2f used elsewhere and does not set
			// waitingReturnAnimation. The callback puts the enemy into SPECIAL_MOVE, which the
			// DEFLECT table in changeState answers with an idle or special clip.
			StartCoroutine(launchAnimation(deflectAnimation, () => {
				enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.SPECIAL_MOVE);
			}, 0f));
		}
	}
	
	/// <summary>
	/// Acts as a transition table: the outer branch is chosen by previousState, the inner one by
	/// enemy.state. A matching pair crossfades a clip over 0.2f at offsetFrozen speed, records it
	/// in currentAnimation and copies the state into previousState. A pair that is not listed
	/// changes nothing, so previousState keeps the old key for the next call.
	/// </summary>
	public override void changeState(){
		
		// From NONE, only the two moving states are handled, and both start the run cycle.
		if(previousState == EnemyIAController.ENEMY_STATE.NONE){
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
			}
			
		}else if(previousState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY ){
			
			// From WAIT_FRONT_ENEMY, both moving states lead to the run cycle, stun to the stun
			// clip, and SPECIAL_MOVE to the random idle or special clip.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE ){
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if( (enemy.state == EnemyIAController.ENEMY_STATE.MOVING ||
			           enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)){
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN){
				string anim = "Danio_Stun_SIN_ESCUDO_Mediano";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE ){
				
				string anim = "Iddle_Samurai";
				
				// Random.Range with int arguments excludes the upper bound, so chance is one of
				// the 99 values 0 to 98. For example, a percSpecialAnimation of 30 selects the
				// special clip for 0 to 29, which is 30 of 99 draws. A value of 0 never selects
				// it, and 99 or more always does.
				int chance = Random.Range(0, 99);
				if(chance < percSpecialAnimation){
					anim = "Especial_General_Mediano";
				}
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
			}
			
		}else if(previousState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE ){
			
			// From MOVING_IN_LINE, obstacle destruction plays the attack clip, and waiting, cover,
			// stun and special each get their own clip.
			if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE){
				
				// setAction is called with the current action before the attack crossfade, in
				// every DESTROY_OBSTACLE entry.
				setAction(action);
				
				animationController["Ataque_Samurai"].speed = this.offsetFrozen;
				animationController.CrossFade("Ataque_Samurai", 0.2f);
				
				currentAnimation = "Ataque_Samurai";
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING ){
				
				// Switching from MOVING_IN_LINE to MOVING only updates previousState. Within this
				// method, every entry into either moving state either crossfades the run cycle or
				// comes from the other one, so the run cycle keeps playing.
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY ){
				
				animationController["Iddle_01_General_Mediano"].speed = this.offsetFrozen;
				animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				
				currentAnimation = "Iddle_01_General_Mediano";
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE ){
				
				animationController["Iddle_Samurai"].speed = this.offsetFrozen;
				animationController.CrossFade("Iddle_Samurai", 0.2f);
				
				currentAnimation = "Iddle_Samurai";
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN ){
				
				string anim = "Danio_Stun_SIN_ESCUDO_Mediano";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE ){
				
				string anim = "Iddle_Samurai";
				
				int chance = Random.Range(0, 99);
				if(chance < percSpecialAnimation){
					anim = "Especial_General_Mediano";
				}
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
			}
			
		}else if(previousState == EnemyIAController.ENEMY_STATE.MOVING ){
			
			// From MOVING, this is the largest table; it covers special, obstacle, both walls,
			// run, waiting, cover, stun and the switch to MOVING_IN_LINE.
			if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE ){
				
				string anim = "Iddle_Samurai";
				
				int chance = Random.Range(0, 99);
				if(chance < percSpecialAnimation){
					anim = "Especial_General_Mediano";
				}
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE ){
				
				setAction(action);
				
				animationController["Ataque_Samurai"].speed = this.offsetFrozen;
				animationController.CrossFade("Ataque_Samurai", 0.2f);
				
				currentAnimation = "Ataque_Samurai";
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL ){
				
				// Reaching the mini wall plays the obstacle attack and records DESTROY_OBSTACLE
				// instead of IN_MINI_WALL, so the next transition uses the DESTROY_OBSTACLE table.
				setAction(action);
				
				animationController["Ataque_Samurai"].speed = this.offsetFrozen;
				animationController.CrossFade("Ataque_Samurai", 0.2f);
				
				currentAnimation = "Ataque_Samurai";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL ){
				
				// The enemy wall and cover states both use the samurai idle clip.
				animationController["Iddle_Samurai"].speed = this.offsetFrozen;
				animationController.CrossFade("Iddle_Samurai", 0.2f);
				
				currentAnimation = "Iddle_Samurai";
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY ){
				
				animationController["Iddle_01_General_Mediano"].speed = this.offsetFrozen;
				animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				
				currentAnimation = "Iddle_01_General_Mediano";
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE ){
				
				animationController["Iddle_Samurai"].speed = this.offsetFrozen;
				animationController.CrossFade("Iddle_Samurai", 0.2f);
				
				currentAnimation = "Iddle_Samurai";
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN ){
				string anim = "Danio_Stun_SIN_ESCUDO_Mediano";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){
				
				// Counterpart of the MOVING_IN_LINE to MOVING case: only the key changes, and the
				// run cycle continues.
				previousState = enemy.state;
			}
			
		}else if(previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE ){
			
			// From SPECIAL_MOVE, the enemy can start moving, be stunned, attack an obstacle or
			// wait; a new SPECIAL_MOVE is not listed here.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN ){
				string anim = "Danio_Stun_SIN_ESCUDO_Mediano";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE ){
				
				setAction(action);
				
				animationController["Ataque_Samurai"].speed = this.offsetFrozen;
				animationController.CrossFade("Ataque_Samurai", 0.2f);
				
				currentAnimation = "Ataque_Samurai";
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY ){
				
				animationController["Iddle_01_General_Mediano"].speed = this.offsetFrozen;
				animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				
				currentAnimation = "Iddle_01_General_Mediano";
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
			}
			
		}else if(previousState == EnemyIAController.ENEMY_STATE.DEFLECT){
			
			// From DEFLECT, only SPECIAL_MOVE is handled, which is the state the deflect callback
			// in onceAnimation sets.
			if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE ){
				
				string anim = "Iddle_Samurai";
				
				int chance = Random.Range(0, 99);
				if(chance < percSpecialAnimation){
					anim = "Especial_General_Mediano";
				}
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
				
			}
			
		}else if(previousState == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE ){
			
			// After an obstacle attack, moving, in-line and run states all switch to the run
			// cycle, and stun switches to the stun clip.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN ){
				string anim = "Danio_Stun_SIN_ESCUDO_Mediano";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
			}
			
		}else if(previousState == EnemyIAController.ENEMY_STATE.HIT ){
			
			// From HIT, the transitions mirror those of the movement tables, so the hit callback's
			// return state gets a matching clip.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE ){
				
				string anim = "Iddle_Samurai";
				
				int chance = Random.Range(0, 99);
				if(chance < percSpecialAnimation){
					anim = "Especial_General_Mediano";
				}
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE ){
				
				setAction(action);
				
				animationController["Ataque_Samurai"].speed = this.offsetFrozen;
				animationController.CrossFade("Ataque_Samurai", 0.2f);
				
				currentAnimation = "Ataque_Samurai";
				// Writes the DESTROY_OBSTACLE literal, which here is the same value as
				// enemy.state.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN ){
				string anim = "Danio_Stun_SIN_ESCUDO_Mediano";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY ){
				
				animationController["Iddle_01_General_Mediano"].speed = this.offsetFrozen;
				animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				
				currentAnimation = "Iddle_01_General_Mediano";
				previousState = enemy.state;
				
			}
			
		}else if(previousState == EnemyIAController.ENEMY_STATE.HIT_CRITICAL ){
			
			// Same transitions as the HIT table, keyed on a critical hit.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE ){
				
				string anim = "Iddle_Samurai";
				
				int chance = Random.Range(0, 99);
				if(chance < percSpecialAnimation){
					anim = "Especial_General_Mediano";
				}
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE ){
				
				setAction(action);
				
				animationController["Ataque_Samurai"].speed = this.offsetFrozen;
				animationController.CrossFade("Ataque_Samurai", 0.2f);
				
				currentAnimation = "Ataque_Samurai";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN ){
				string anim = "Danio_Stun_SIN_ESCUDO_Mediano";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY ){
				
				animationController["Iddle_01_General_Mediano"].speed = this.offsetFrozen;
				animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				
				currentAnimation = "Iddle_01_General_Mediano";
				previousState = enemy.state;
				
			}
			
		}else if(previousState == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL){
			
			// Leaving the enemy wall allows only movement (run cycle) or stun.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN ){
				string anim = "Danio_Stun_SIN_ESCUDO_Mediano";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
			}
			
		}else if(previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE ){
			
			// Leaving cover allows the same four transitions as leaving the enemy wall.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN ){
				string anim = "Danio_Stun_SIN_ESCUDO_Mediano";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
			}
			
		}else if(previousState == EnemyIAController.ENEMY_STATE.STUN ){
			
			// From STUN, the enemy can recover into movement, waiting, special, obstacle attack,
			// the enemy wall or cover.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY ){
				
				animationController["Iddle_01_General_Mediano"].speed = this.offsetFrozen;
				animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				
				currentAnimation = "Iddle_01_General_Mediano";
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING ){
				
				string anim = "Ciclo_Correr_Samurai";
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE ){
				
				string anim = "Iddle_Samurai";
				
				int chance = Random.Range(0, 99);
				if(chance < percSpecialAnimation){
					anim = "Especial_General_Mediano";
				}
				
				animationController[anim].speed = this.offsetFrozen;
				animationController.CrossFade(anim, 0.2f);
				
				currentAnimation = anim;
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE ){
				
				setAction(action);
				
				animationController["Ataque_Samurai"].speed = this.offsetFrozen;
				animationController.CrossFade("Ataque_Samurai", 0.2f);
				
				currentAnimation = "Ataque_Samurai";
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL ){
				
				// Both wall and cover recoveries from stun use the samurai idle clip, as they do
				// from MOVING.
				animationController["Iddle_Samurai"].speed = this.offsetFrozen;
				animationController.CrossFade("Iddle_Samurai", 0.2f);
				
				currentAnimation = "Iddle_Samurai";
				previousState = enemy.state;
				
			}else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE ){
				
				animationController["Iddle_Samurai"].speed = this.offsetFrozen;
				animationController.CrossFade("Iddle_Samurai", 0.2f);
				
				currentAnimation = "Iddle_Samurai";
				previousState = enemy.state;
			}
		}
	}
}
