/*
 * Plays one enemy model's legacy Animation clips according to the state of its EnemyIAController,
 * and switches between a held and a thrown sword model. Awake finds the "Model" child. Start then
 * takes the Animation and event controller from that child and the enemy and mover from this
 * object, registers clip events and shows the held sword. changeState compares the enemy's state
 * with previousState, crossfades the matching clip at speed offsetFrozen and records the new
 * state, so a clip starts only when the state differs from the recorded one. ThrowSwordAction and
 * PickUpSwordAction each pass the other to setAction, so they alternate.
 */
using System;
using UnityEngine;

public class AnimationEscuderoController : AnimationEnemyController {

	/// <summary>
	/// Any value set in the inspector is replaced in Awake by the child named "Model". Start reads
	/// its Animation and AnimationEventController from it.
	/// </summary>
	public Transform model;
	/// <summary>
	/// Must be assigned before Start, because InitSwords dereferences it there. After InitSwords or
	/// either sword action, exactly one of this and swordThrowedModel is active.
	/// </summary>
	public Transform swordModel;
	/// <summary>
	/// The counterpart of swordModel: it is active only between ThrowSwordAction and the next
	/// PickUpSwordAction or InitSwords.
	/// </summary>
	public Transform swordThrowedModel;
	// Use this for initialization
	private void Awake () {
		// FindChild searches only direct children by name, so the child must be named exactly
		// "Model". If no such child exists, model stays null and Start throws when it reads
		// model.animation.
		model = this.transform.FindChild("Model");
        // Turning this off makes Unity skip the GUILayout pass for this behaviour's OnGUI calls.
        this.useGUILayout = false;
	}
	
	// Use this for initialization
	private void Start () {
		// poolFX is static, so one lookup serves every AnimationEnemyController. The first
		// instance to reach Start fills it, and later ones reuse it. The scene needs an object
		// named "PoolFX" that carries a PoolFX component, or GetComponent is called on null.
		if (AnimationEnemyController.poolFX == null){
			AnimationEnemyController.poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
		}
		// changeState reads animationController and enemy, so it cannot do its work before Start
		// has filled them. Because Awake runs before Start, model is already set at this point.
		this.animationController = this.model.animation;
		this.animationEventController = this.model.GetComponent<AnimationEventController>();
		this.enemy = this.GetComponent<EnemyIAController>();
		this.moveController = this.GetComponent<MoveEnemyController>();
		// Clip events are registered before InitSwords sets the sword models. Each Start therefore
		// ends with the held sword visible and the thrown one hidden.
		this.initEventAnimation();
		this.InitSwords();
	}

	/// <summary>
	/// Puts the swords back in their starting pair, with the held sword shown and the thrown one
	/// hidden, whichever action last ran.
	/// </summary>
	public override void ResetSpecialMove(){
		this.InitSwords();
	}

	/// <summary>
	/// The method works as a table. The outer branch picks a row by previousState, and the inner
	/// branch picks a column by enemy.state. A matching cell sets the clip's speed to offsetFrozen,
	/// crossfades to it over 0.2 seconds, stores its name in currentAnimation and records the new
	/// state. If no cell matches, as when both states are equal, nothing changes, and the same pair
	/// is checked again on the next call. Every clip name used must exist on the model's Animation,
	/// because the indexer returns null for unknown names and .speed would then throw.
	/// </summary>
	public override void changeState()
	{
		// This row applies when no state has been recorded yet. It starts walking, running or
		// stun, and any other enemy state waits until a later call matches a cell.
		if(this.previousState == EnemyIAController.ENEMY_STATE.NONE)
		{
			if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
                // The speed is set before CrossFade, so the clip starts fading in at that rate.
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
                animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_General_Small",.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.STUN){
                animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;     
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
		{
			// This row leaves the idle clip played for WAIT_FRONT_ENEMY. It covers walking, stun,
			// the random special clips and the barricade attack.
			if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}
			else if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				
				animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}
			else if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.STUN){
                animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE){
				// The special clip is picked at random. Range(0,99) on ints returns 0 to 98, and
				// values 51 to 98 pick the greeting clip. Of the rest, a value below
				// percSpecialAnimation picks Especial_General_Small, and otherwise the default set
				// here stays. For example, with percSpecialAnimation at 20, the draw 10 picks
				// Especial, 30 keeps Rascarse_Mirar and 70 picks Saludar.
				currentAnimation = "Rascarse_Mirar_Escudero";
				int number = UnityEngine.Random.Range(0,99);
				if(number>50)
				{
					currentAnimation = "Saludar_Rascarse_Escudero";
				}else if(number< percSpecialAnimation)
				{
					currentAnimation = "Especial_General_Small";
				}
                animationController[currentAnimation].speed = offsetFrozen;
				// The enemy is given the chosen clip's length in seconds, so it knows how long
				// this clip runs. The length is read from the state's clip and is not scaled by
				// the speed just set.
				this.enemy.timeSpecialMove = this.animationController[currentAnimation].length; 
				animationController.CrossFade(currentAnimation,.2f);
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				// Only this attack cell passes the enemy's AttackBarricade to setAction. The other
				// attack cells pass this.action or call nothing.
				this.setAction(this.enemy.AttackBarricade);
                animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = this.enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
		{
			// This row follows walking in line. Going to the barricade attack from here crossfades
			// the attack clip without calling setAction.
			if(this.enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
                animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = this.enemy.state;
			}
			else if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				// Both MOVING and MOVING_IN_LINE play Ciclo_Caminar_Escudero, so only the state is
				// recorded and the walk clip keeps running without a new crossfade.
				previousState = this.enemy.state;
			}
			else if(this.enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
                animationController["Iddle_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Escudero",.2f);
				currentAnimation = "Iddle_Escudero";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
			{
				currentAnimation = "Rascarse_Mirar_Escudero";
				// Range(1,10) on ints returns 1 to 9. Draws 6 to 9 (four of the nine values) pick
				// Saludar_Rascarse_Escudero, and draws 1 to 5 keep Rascarse_Mirar_Escudero.
				int number = UnityEngine.Random.Range(1,10);
				if(number > 5)
				{
					currentAnimation = "Saludar_Rascarse_Escudero";
				}

                animationController[currentAnimation].speed = offsetFrozen;
				this.enemy.timeSpecialMove = this.animationController[currentAnimation].length;
				animationController.CrossFade(currentAnimation,.2f);
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.STUN){
                animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE){
				currentAnimation = "Rascarse_Mirar_Escudero";
				int number = UnityEngine.Random.Range(0,99);
				if(number>50)
				{
					currentAnimation = "Saludar_Rascarse_Escudero";
				}else if(number< percSpecialAnimation)
				{
					currentAnimation = "Especial_General_Small";
				}
                animationController[currentAnimation].speed = offsetFrozen;
				this.enemy.timeSpecialMove = this.animationController[currentAnimation].length;
				animationController.CrossFade(currentAnimation,.2f);
				previousState = this.enemy.state;
			}
		}else if(previousState == EnemyIAController.ENEMY_STATE.MOVING){
			// This row follows plain walking, the row with the most cells, including attacks,
			// cover, running, waiting and stun.
			if(this.enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				currentAnimation = "Rascarse_Mirar_Escudero";
				int number = UnityEngine.Random.Range(0,99);
				if(number>50)
				{
					currentAnimation = "Saludar_Rascarse_Escudero";
				}else if(number< percSpecialAnimation)
				{
					currentAnimation = "Especial_General_Small";
				}
                animationController[currentAnimation].speed = offsetFrozen;
				this.enemy.timeSpecialMove = this.animationController[currentAnimation].length;
				animationController.CrossFade(currentAnimation,.2f);
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				// The currently held action is handed back to setAction before the attack clip
				// starts.
				this.setAction(this.action);
                animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL)
			{
				this.setAction(this.action);
                animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
			{
                // Reaching an enemy wall switches to the cover clip. Only the IN_ENEMY_WALL row
                // leads back out of it.
                animationController["Cobertura_medieval"].speed = offsetFrozen;
				animationController.CrossFade("Cobertura_medieval",.2f);
				currentAnimation = "Cobertura_medieval";
				previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
                animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_General_Small",.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
                animationController["Iddle_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Escudero",.2f);
				currentAnimation = "Iddle_Escudero";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
			{
				currentAnimation = "Rascarse_Mirar_Escudero";
				int number = UnityEngine.Random.Range(1,10);
				if(number > 5)
				{
					currentAnimation = "Saludar_Rascarse_Escudero";
				}
                animationController[currentAnimation].speed = offsetFrozen;
				this.enemy.timeSpecialMove = this.animationController[currentAnimation].length;
				animationController.CrossFade(currentAnimation,.2f);
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.STUN){
                animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				// The walk clip is already playing from MOVING, so only the recorded state
				// changes.
				previousState = this.enemy.state;
			}
		}else if(previousState == EnemyIAController.ENEMY_STATE.RUN){
			// The row after running has no walk-in-line or stun cell. Those states stay unhandled
			// until the recorded state changes some other way.
			if(this.enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				this.setAction(this.action);
                animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",.2f);
				currentAnimation = "Ataque_01_General_Small";
				// The value written equals enemy.state here, matching the mini-wall cell below,
				// which also records DESTROY_OBSTACLE.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL)
			{
				this.setAction(this.action);
                animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
			{
                // This looks the state up through the model's Animation, the same one CrossFade
                // uses.
                animationController["Cobertura_medieval"].speed = offsetFrozen;
				animationController.CrossFade("Cobertura_medieval",.2f);
				currentAnimation = "Cobertura_medieval";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				// The speed is set on animationController here too, the same Animation that plays
				// the clip.
				animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}
		}else if(previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE){
			// This row follows a special clip. The next movement, stun, attack or wait state
			// replaces the special clip with a crossfade.
			if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
                animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				this.setAction(this.action);
                animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
                animationController["Iddle_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Escudero",.2f);
				currentAnimation = "Iddle_Escudero";
				previousState = this.enemy.state;
			}
		}else if(previousState == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE){
			// This row follows the barricade attack and also the mini-wall attack, since that one
			// records DESTROY_OBSTACLE too. It leads only to walking, running or stun.
			if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
                animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_General_Small",.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
                animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = this.enemy.state;
			}
		}else if(this.previousState == EnemyIAController.ENEMY_STATE.HIT)
		{
			// HIT is reached only if previousState is set to it outside this method, because no
			// cell here records HIT. From it the enemy may go to any movement, special, attack,
			// stun or wait clip.
			if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
                animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_General_Small",.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE){
				currentAnimation = "Rascarse_Mirar_Escudero";
				int number = UnityEngine.Random.Range(0,99);
				if(number>50)
				{
					currentAnimation = "Saludar_Rascarse_Escudero";
				}else if(number< percSpecialAnimation)
				{
					currentAnimation = "Especial_General_Small";
				}
                animationController[currentAnimation].speed = offsetFrozen;
				this.enemy.timeSpecialMove = this.animationController[currentAnimation].length;
				animationController.CrossFade(currentAnimation,.2f);
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				this.setAction(this.action);
                animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE){
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.STUN){
                animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;     
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
                animationController["Iddle_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Escudero",.2f);
				currentAnimation = "Iddle_Escudero";
				previousState = this.enemy.state;
			}
		}else if(this.previousState == EnemyIAController.ENEMY_STATE.HIT_CRITICAL){
			// This row mirrors the HIT row cell for cell, so a change to one usually needs the
			// same change in the other.
			if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
                
				// The speed is set on the run clip's state, the clip that is crossfaded.
				animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_General_Small",.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE){
				currentAnimation = "Rascarse_Mirar_Escudero";
				int number = UnityEngine.Random.Range(0,99);
				if(number>50)
				{
					currentAnimation = "Saludar_Rascarse_Escudero";
				}else if(number< percSpecialAnimation)
				{
					currentAnimation = "Especial_General_Small";
				}
                animationController[currentAnimation].speed = offsetFrozen;
				this.enemy.timeSpecialMove = this.animationController[currentAnimation].length;
				animationController.CrossFade(currentAnimation,.2f);
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				this.setAction(this.action);
                animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}
			else if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}
			else if(this.enemy.state == EnemyIAController.ENEMY_STATE.STUN){
                animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;     
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
                animationController["Iddle_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Escudero",.2f);
				currentAnimation = "Iddle_Escudero";
				previousState = this.enemy.state;
			}
		}else if(this.previousState == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
		{
			// This row leaves cover. The walk-in-line check below starts a new if rather than an
			// else-if, but enemy.state is read again and can match only one value, so at most one
			// clip starts per call.
			if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}else if (this.enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
                animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_General_Small",.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = this.enemy.state;
			}
            if (this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}
			else if(this.enemy.state == EnemyIAController.ENEMY_STATE.STUN){
                animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = this.enemy.state;
			}     
		}else if(this.previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE){
			// This row follows the random cover-move clip, whose length was given to the enemy as
			// timeSpecialMove. It returns to walking, running or stun.
			if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}
			else if (this.enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
                animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_General_Small",.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = this.enemy.state;
			}
			else if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.STUN){
                animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = this.enemy.state;
			}            
		}else if(this.previousState == EnemyIAController.ENEMY_STATE.STUN){
			// This row leaves stun and has the widest set of cells, from walking and waiting to
			// the special, attack, cover and cover-move clips.
			if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY){
                animationController["Iddle_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Escudero",.2f);
				currentAnimation = "Iddle_Escudero";
				previousState = this.enemy.state;
			}
			else if(this.enemy.state == EnemyIAController.ENEMY_STATE.MOVING){
                animationController["Ciclo_Caminar_Escudero"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Escudero",.2f);
				currentAnimation = "Ciclo_Caminar_Escudero";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE){
				currentAnimation = "Rascarse_Mirar_Escudero";
				int number = UnityEngine.Random.Range(0,99);
				if(number>50)
				{
					currentAnimation = "Saludar_Rascarse_Escudero";
				}else if(number< percSpecialAnimation)
				{
					currentAnimation = "Especial_General_Small";
				}
                animationController[currentAnimation].speed = offsetFrozen;
				this.enemy.timeSpecialMove = this.animationController[currentAnimation].length;
				animationController.CrossFade(currentAnimation,.2f);
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
                // Unlike the other attack cells, this one calls no setAction before the attack
                // clip plays.
                animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
			{
                animationController["Cobertura_medieval"].speed = offsetFrozen;
				animationController.CrossFade("Cobertura_medieval",.2f);
				currentAnimation = "Cobertura_medieval";
				previousState = this.enemy.state;
			}else if(this.enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
			{
				// The same 1-to-9 draw as the other cover-move cells, so draws 6 to 9 pick the
				// greeting clip.
				currentAnimation = "Rascarse_Mirar_Escudero";
				int number = UnityEngine.Random.Range(1,10);
				if(number > 5)
				{
					currentAnimation = "Saludar_Rascarse_Escudero";
				}
                animationController[currentAnimation].speed = offsetFrozen;
				this.enemy.timeSpecialMove = this.animationController[currentAnimation].length;
				animationController.CrossFade(currentAnimation,.2f);
				previousState = this.enemy.state;
			}
		}
	}

	/// <summary>
	/// The base registration runs first. Two more events are then added to the
	/// Amago_Ataque_Escudero clip, at 0.375 and about 4.458 seconds into it.
	/// </summary>
	public override void initEventAnimation (){
        base.initEventAnimation();
		this.AddAnimationEvent("Amago_Ataque_Escudero",0.375f);
		this.AddAnimationEvent("Amago_Ataque_Escudero",4.4583335f);
	}


	/// <summary>
	/// Hides the held sword, shows the thrown one and registers PickUpSwordAction as the next
	/// action, so the two actions alternate.
	/// </summary>
	private void ThrowSwordAction(){
		this.swordModel.gameObject.SetActive(false);
		this.swordThrowedModel.gameObject.SetActive(true);
		this.setAction(this.PickUpSwordAction);
	}

	/// <summary>
	/// Reverses ThrowSwordAction: the held sword is shown, the thrown one is hidden, and
	/// ThrowSwordAction is registered again.
	/// </summary>
	private void PickUpSwordAction(){
		this.swordModel.gameObject.SetActive(true);
		this.swordThrowedModel.gameObject.SetActive(false);
		this.setAction(this.ThrowSwordAction);
	}

	/// <summary>
	/// Sets the starting visibility without calling setAction, so whatever action is registered
	/// stays in place.
	/// </summary>
	private void InitSwords(){
		this.swordModel.gameObject.SetActive(true);
		this.swordThrowedModel.gameObject.SetActive(false);
	}
}
