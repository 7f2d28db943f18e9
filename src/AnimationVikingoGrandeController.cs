/*
 * Drives the legacy Animation component on a large enemy's "Model" child from the state held by
 * EnemyIAController. Start caches the Animation, the AnimationEventController, EnemyIAController
 * and MoveEnemyController, and fills the shared poolFX reference if no other enemy has done so
 * yet. onceAnimation handles the one-shot states DEAD, HIT and HIT_CRITICAL. It picks a clip from
 * typeOfDead or from the hit flags and, through launchAnimation callbacks, moves the enemy to its
 * next state. changeState is a transition table keyed on the pair of previousState and
 * enemy.state: each matched pair cross-fades a clip over 0.2 seconds at offsetFrozen speed,
 * records currentAnimation and stores the previousState that the next call compares against.
 */
using UnityEngine;


/// <summary>
/// Subclass of AnimationVikingoController that overrides onceAnimation and changeState with clip
/// names ending in _Grande. Fields such as enemy, previousState, typeOfDead, offsetFrozen,
/// percSpecialAnimation and action are used here but are not declared in this class, so they come
/// from the base type.
/// </summary>
public class AnimationVikingoGrandeController : AnimationVikingoController {
    
   
    /// <summary>
    /// Turning off useGUILayout makes Unity skip the GUILayout pass for this behaviour's OnGUI
    /// calls.
    /// </summary>
    void Awake() {

	   useGUILayout = false;
	}

	// Use this for initialization
	void Start () {

	 // poolFX is a static field on AnimationEnemyController, so one reference is shared by every
	 // enemy controller. Only the first enemy whose Start finds it null does the lookup; later
	 // enemies reuse that reference.
	 if (AnimationEnemyController.poolFX == null)
        {
            // GameObject.Find returns null when no active object is named PoolFX, and calling
            // GetComponent on that null would throw. The scene therefore needs that object active
            // before the first enemy starts.
            AnimationEnemyController.poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
        }

        // Both lookups need a direct child named Model. The Animation on that child is the
        // component every clip name in this class is played on.
        animationController = transform.FindChild("Model").animation;
        animationEventController = transform.FindChild("Model").GetComponent<AnimationEventController>();
        // enemy is read by onceAnimation and changeState for its state, and it receives
        // ChangeStateTo, ResetTimeMoving and timeSpecialMove from them.
        enemy = GetComponent<EnemyIAController>();
        moveController = GetComponent<MoveEnemyController>();
	    
        // Called last, after all four references above have been assigned.
        initEventAnimation();
    }


     /// <summary>
     /// Called for states whose clip plays once. DEAD picks a death clip from typeOfDead, while HIT
     /// and HIT_CRITICAL pick a damage clip; any other enemy.state leaves everything unchanged.
     /// previousState is overwritten with the current state, so a later changeState call uses the
     /// table for that state instead of the one the enemy was in before.
     /// </summary>
     public override void onceAnimation(){
       if (enemy.state == EnemyIAController.ENEMY_STATE.DEAD)
        {
            
                 // changeState has no table for a previousState of DEAD, so once this is written,
                 // changeState starts no further clip for this enemy.
                 previousState = EnemyIAController.ENEMY_STATE.DEAD;
                 string animation = string.Empty;
                // BLUNT, STUN and POISON deaths share one generic death clip and start no extra
                // effect.
                if (typeOfDead == Damage.TYPE.BLUNT || typeOfDead== Damage.TYPE.STUN || typeOfDead == Damage.TYPE.POISON)
                {
                    animation = "Muerte_SinEscudo_General_Grande";
                    
                }
                else if (typeOfDead == Damage.TYPE.FIRE)
                {
                    // The fire death clip is paired with PlayEffectFire, which is started as its
                    // own coroutine with 3.25f as its argument, alongside the clip.
                    animation = "Fatality_Fire_General_Grande";
					StartCoroutine(PlayEffectFire(3.25f));
                }
                else if (typeOfDead == Damage.TYPE.ELECTRIC)
                {
                    // The electric death works the same way as fire, but starts PlayEffectElectric
                    // with 1.6f as its argument.
                    animation = "Fatality_Electric_General_Grande";
					StartCoroutine(PlayEffectElectric(1.6f));
                }
                else if (typeOfDead == Damage.TYPE.ICE)
                {
                    // ICE is the only death that does not go through launchAnimation. The clip is
                    // cross-faded directly at offsetFrozen speed, and the enemy moves to
                    // FROZEN_DEAD rather than being sent to DESTROY from here.
                    animation = "Fatality_Ice_General_Grande";
                    animationController[animation].speed = offsetFrozen;
                    animationController.CrossFade(animation, 0.2f);
		    		currentAnimation = animation;
                    // FROZEN_DEAD is also the state the HIT callback checks before returning the
                    // enemy to an earlier state.
                    enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.FROZEN_DEAD);
                }
                else if (typeOfDead == Damage.TYPE.EXPLOSIVE)
                {
                    // EXPLOSIVE plays the small skull explosion from the shared poolFX at the
                    // enemy's current position, passing 2 as the last argument; no clip name is
                    // chosen in this branch.
                    AnimationEnemyController.poolFX.Play(PoolFX.FX_TYPE.SKULL_EXPLODE_SMALL, this.transform.position, 2);
                }
                // Every death other than ICE, including EXPLOSIVE, hands its clip name to
                // launchAnimation along with a callback that switches the enemy to DESTROY, and
                // passes 0.2f as the last argument.
                if (typeOfDead != Damage.TYPE.ICE)
                {
                    StartCoroutine(launchAnimation(animation, ()=> {
                    enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.DESTROY);
                    }, 0.2f));
                }
            }else if(enemy.state == EnemyIAController.ENEMY_STATE.HIT)
            {
                // When the hit interrupts SPECIAL_MOVE, COVER_MOVE, STUN or STOP, the enemy's
                // movement timer is reset through ResetTimeMoving. Hits coming from any other
                // state leave the timer alone.
                if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
                {
                    enemy.ResetTimeMoving();
                } else if (previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE ||previousState == EnemyIAController.ENEMY_STATE.STUN|| previousState == EnemyIAController.ENEMY_STATE.STOP)
                {
                  enemy.ResetTimeMoving();
                }
                // Recorded before the clip starts, so the HIT table in changeState applies to the
                // next transition.
                previousState =  EnemyIAController.ENEMY_STATE.HIT;
                // Clip priority: a tower hit wins over a shield hit, and the default damage clip
                // is used only when neither flag is set. For example, hitFromTower true with
                // hitInShield true gives the tower clip.
                string animation = "Danio_01_General_Grande";
                if (hitFromTower)
                {
                    animation = "Danio_Torre_General_Grande";
                    // hitFromTower is cleared as soon as it is used, so it affects only this one
                    // hit. hitInShield is not cleared here.
                    hitFromTower = false;   
                }
                else if (hitInShield)
                {
                    // With hitInShield set, a plain HIT uses the same clip that HIT_CRITICAL
                    // always uses.
                    animation = "DanioCritico_SinEscudo_General_Grande";
                }
                // waitingReturnAnimation stays true from here until the callback below clears it.
                waitingReturnAnimation = true;
                StartCoroutine(launchAnimation(animation, ()=> {
		// If the enemy is in FROZEN_DEAD by the time the callback runs, the callback does nothing:
		// the state is not changed and waitingReturnAnimation stays true.
		if(enemy.state != EnemyIAController.ENEMY_STATE.FROZEN_DEAD)
		{
                    waitingReturnAnimation = false;
                    // GetLastValidState is given DEAD and STOP here, and the enemy is switched to
                    // whatever state it returns.
                    EnemyIAController.ENEMY_STATE theState = enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.DEAD, EnemyIAController.ENEMY_STATE.STOP);
                    enemy.ChangeStateTo(theState);
		}
                }, 0.2f));
            }else if(enemy.state == EnemyIAController.ENEMY_STATE.HIT_CRITICAL)
            {
                // Only SPECIAL_MOVE resets the movement timer in this branch, while the plain HIT
                // branch also resets it after COVER_MOVE, STUN and STOP.
                if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
                {
                    enemy.ResetTimeMoving();
                }     
                previousState =  EnemyIAController.ENEMY_STATE.HIT_CRITICAL;
                // A critical hit always uses this one clip, whatever hitFromTower or hitInShield
                // hold, and neither flag is read or cleared.
                string animation = "DanioCritico_SinEscudo_General_Grande";
                waitingReturnAnimation = true;
                // Unlike the HIT callback, this one has no FROZEN_DEAD check and passes STOP for
                // both arguments of GetLastValidState.
                StartCoroutine(launchAnimation(animation, ()=> {
                 waitingReturnAnimation = false;   
                 enemy.ChangeStateTo(enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.STOP, EnemyIAController.ENEMY_STATE.STOP));
                }, 0.2f));
            }
        }



         /// <summary>
         /// The outer chain selects on previousState and the inner chain on enemy.state. Only the
         /// listed pairs act. An unlisted pair leaves the clip, currentAnimation and previousState
         /// as they were, so the same comparison is made again on the next call. Every branch that
         /// acts sets the clip's speed to offsetFrozen, cross-fades over 0.2 seconds, stores
         /// currentAnimation and then stores the state the next call will compare against.
         /// </summary>
         public override void changeState(){
	    // From STOP, the walking states MOVING, RUN and MOVING_IN_LINE all use the walk cycle, and
	    // STUN uses the stun clip. Any other target, such as SPECIAL_MOVE, is ignored while
	    // previousState is STOP.
	    if (previousState == EnemyIAController.ENEMY_STATE.STOP)
            {
                if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
                {
                    // The Animation indexer looks up the AnimationState by name and returns null
                    // when no clip has that name, so setting speed on it would then throw. Every
                    // name used in this method must therefore exist on the Model's Animation.
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;                    
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
		            animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;  
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		   			currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
                {
                    animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
          			animationController.CrossFade("Danio_Stun_General_Grande", 0.2f);
		    		currentAnimation = "Danio_Stun_General_Grande";
                    previousState = enemy.state;
                }
            }
             else if (previousState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
              {
                if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING || enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
                {
                    animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Danio_Stun_General_Grande", 0.2f);
		    		currentAnimation = "Danio_Stun_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
                {
                    string animation = "Cubrirse_SinEscudo_General_Grande";
                    // Random.Range with int arguments excludes the upper bound, so r runs from 0
                    // to 98. With percSpecialAnimation at 30, the 30 values 0 to 29 out of 99 pick
                    // the laugh clip, and the cover clip is kept otherwise. A value of 0 never
                    // picks laugh, and 99 or more always does.
                    int r = UnityEngine.Random.Range(0, 99);
                    if (r < percSpecialAnimation)
                        animation = "Risa_General_Grande";
                    animationController[animation].speed = offsetFrozen;
                    // enemy.timeSpecialMove receives the length in seconds of whichever clip was
                    // actually picked, read from its AnimationState before the cross-fade.
                    enemy.timeSpecialMove = animationController[animation].length;
                    animationController.CrossFade(animation, 0.2f);
		    		currentAnimation = animation;
                    previousState = enemy.state;
                }
            }
            else if (previousState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
                {
                    // setAction runs before the clip change in each obstacle branch that calls it.
                    setAction(action);
                    animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Ataque_Sin_Escudo_Grande", 0.2f);
		    		currentAnimation = "Ataque_Sin_Escudo_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
                {
                    // Within this method, every other way into MOVING or MOVING_IN_LINE
                    // cross-fades to the walk cycle, so this switch only records the new state.
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
                {
                    // WAIT_FRONT_ENEMY plays the idle clip.
                    animationController["iddle_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("iddle_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "iddle_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
                {
                    // COVER_MOVE plays the cover clip, the same clip SPECIAL_MOVE falls back to
                    // when the laugh roll fails.
                    animationController["Cubrirse_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Cubrirse_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "Cubrirse_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
                {
                    animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Danio_Stun_General_Grande", 0.2f);
		    		currentAnimation = "Danio_Stun_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
                {
                    string animation = "Cubrirse_SinEscudo_General_Grande";
                    int r = UnityEngine.Random.Range(0, 99);
                    if (r < percSpecialAnimation)
                        animation = "Risa_General_Grande";
                    animationController[animation].speed = offsetFrozen;
                    enemy.timeSpecialMove = animationController[animation].length;
                    animationController.CrossFade(animation, 0.2f);
		    		currentAnimation = animation;
                    previousState = enemy.state;
                }
            }
            else if (previousState == EnemyIAController.ENEMY_STATE.MOVING)
            {
                if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
                {
                    string animation = "Cubrirse_SinEscudo_General_Grande";
                    int r = UnityEngine.Random.Range(0, 99);
                    if (r < percSpecialAnimation)
                        animation = "Risa_General_Grande";
                    animationController[animation].speed = offsetFrozen;
                    enemy.timeSpecialMove = animationController[animation].length;
                    animationController.CrossFade(animation, 0.2f);
		    		currentAnimation = animation;
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
                {
                    setAction(action);
                    animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Ataque_Sin_Escudo_Grande", 0.2f);
		    		currentAnimation = "Ataque_Sin_Escudo_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL)
                {
                    // IN_MINI_WALL plays the same attack as DESTROY_OBSTACLE and is recorded as
                    // DESTROY_OBSTACLE. The next call therefore uses the DESTROY_OBSTACLE table,
                    // which only has entries for MOVING, MOVING_IN_LINE, RUN and STUN.
                    setAction(action);
                    animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Ataque_Sin_Escudo_Grande", 0.2f);
		    		currentAnimation = "Ataque_Sin_Escudo_Grande";
                    previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
                {
                    // IN_ENEMY_WALL plays the cover clip and, unlike IN_MINI_WALL, is recorded as
                    // itself, so its own table applies next.
                    animationController["Cubrirse_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Cubrirse_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "Cubrirse_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
		            animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
                {
                    animationController["iddle_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("iddle_SinEscudo_General_Grande", 0.2f);
		            currentAnimation = "iddle_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
                {
                    animationController["Cubrirse_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Cubrirse_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "Cubrirse_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
                {
                    animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Danio_Stun_General_Grande", 0.2f);
		    		currentAnimation = "Danio_Stun_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
                {
                    // Mirror of the switch from MOVING_IN_LINE to MOVING: both states use the walk
                    // cycle, so only the state is recorded.
                    previousState = enemy.state;
                }
            }
            else if (previousState == EnemyIAController.ENEMY_STATE.RUN)
            {
                // From RUN, obstacle and mini wall both end up recorded as DESTROY_OBSTACLE, the
                // enemy wall plays the cover clip, and MOVING returns to the walk cycle. Other
                // targets, including STUN, are ignored from RUN.
                if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
                {
                    setAction(action);
                    animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Ataque_Sin_Escudo_Grande", 0.2f);
		    		currentAnimation = "Ataque_Sin_Escudo_Grande";
                    // Assigning the constant gives the same value as enemy.state here, because
                    // this branch only runs when enemy.state is DESTROY_OBSTACLE.
                    previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL)
                {
                    setAction(action);
		            animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Ataque_Sin_Escudo_Grande", 0.2f);
		    		currentAnimation = "Ataque_Sin_Escudo_Grande";
                    previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
                {
                    // These two branches drive animationController, the Animation on "Model".
                    animationController["Cubrirse_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Cubrirse_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "Cubrirse_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
            }
            else if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
            {
                // From SPECIAL_MOVE, the walking states return to the walk cycle, DESTROY_OBSTACLE
                // attacks and WAIT_FRONT_ENEMY idles. SPECIAL_MOVE itself is not listed, so a new
                // laugh-or-cover roll needs another recorded state in between.
                if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
                {
                    animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Danio_Stun_General_Grande", 0.2f);
		    		currentAnimation = "Danio_Stun_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
                {
                    setAction(action);
                    animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Ataque_Sin_Escudo_Grande", 0.2f);
		    		currentAnimation = "Ataque_Sin_Escudo_Grande";
                    previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
                {
                    animationController["iddle_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("iddle_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "iddle_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
            }
            else if (previousState == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
            {
                // From DESTROY_OBSTACLE, only the movement states and STUN replace the attack
                // clip; any other target keeps it playing.
                if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
                {
                    animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Danio_Stun_General_Grande", 0.2f);
		    		currentAnimation = "Danio_Stun_General_Grande";
                    previousState = enemy.state;
                }
            }
            else if (previousState == EnemyIAController.ENEMY_STATE.HIT)
            {
                // In this class, previousState HIT is written only by onceAnimation, and this
                // table picks the clip for the state that follows the hit.
                if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
                {
                    string animation = "Cubrirse_SinEscudo_General_Grande";
                    int r = UnityEngine.Random.Range(0, 99);
                    if (r < percSpecialAnimation)
                        animation = "Risa_General_Grande";
                    animationController[animation].speed = offsetFrozen;
                    enemy.timeSpecialMove = animationController[animation].length;
                    animationController.CrossFade(animation, 0.2f);
		    		currentAnimation = animation;
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
                {
                    setAction(action);
                    animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Ataque_Sin_Escudo_Grande", 0.2f);
		    		currentAnimation = "Ataque_Sin_Escudo_Grande";
                    previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
                {
                    animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Danio_Stun_General_Grande", 0.2f);
		    		currentAnimation = "Danio_Stun_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
                {
                    animationController["iddle_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("iddle_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "iddle_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
            }
            else if (previousState == EnemyIAController.ENEMY_STATE.HIT_CRITICAL)
            {
                // The HIT_CRITICAL table has the same entries and clips as the HIT table above.
                if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
                {
                    string animation = "Cubrirse_SinEscudo_General_Grande";
                    int r = UnityEngine.Random.Range(0, 99);
                    if (r < percSpecialAnimation)
                        animation = "Risa_General_Grande";
                    animationController[animation].speed = offsetFrozen;
                    enemy.timeSpecialMove = animationController[animation].length;
                    animationController.CrossFade(animation, 0.2f);
		    		currentAnimation = animation;
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
                {
                    setAction(action);
                    animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Ataque_Sin_Escudo_Grande", 0.2f);
		    		currentAnimation = "Ataque_Sin_Escudo_Grande";
                    previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
                {
                    animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Danio_Stun_General_Grande", 0.2f);
		    		currentAnimation = "Danio_Stun_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
                {
                    animationController["iddle_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("iddle_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "iddle_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
            }
            else if (previousState == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
            {
                // In the IN_ENEMY_WALL table, the second if chain is separate from the first. Both
                // test enemy.state, which no branch changes, and the four states they compare
                // against all differ, so at most one branch runs per call.
                if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }

                if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
                {
                    animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Danio_Stun_General_Grande", 0.2f);
		    		currentAnimation = "Danio_Stun_General_Grande";
                    previousState = enemy.state;
                }
            }
            else if (previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE)
            {
                // COVER_MOVE uses the same two separate chains as IN_ENEMY_WALL, with the same
                // entries and clips.
                if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }

                if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
                {
                    animationController["Danio_Stun_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Danio_Stun_General_Grande", 0.2f);
		    		currentAnimation = "Danio_Stun_General_Grande";
                    previousState = enemy.state;
                }
            }
            else if (previousState == EnemyIAController.ENEMY_STATE.STUN)
            {
                // From STUN, the table covers walking, waiting, the special move, obstacles, the
                // enemy wall, cover and both static cover states.
                if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
                {
                    animationController["iddle_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("iddle_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "iddle_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
                {
                    string animation = "Cubrirse_SinEscudo_General_Grande";
                    int r = UnityEngine.Random.Range(0, 99);
                    if (r < percSpecialAnimation)
                        animation = "Risa_General_Grande";
                    animationController[animation].speed = offsetFrozen;
                    enemy.timeSpecialMove = animationController[animation].length;
                    animationController.CrossFade(animation, 0.2f);
		    		currentAnimation = animation;
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
                {
                    // Unlike the other obstacle branches, this one records DESTROY_OBSTACLE
                    // through enemy.state and does not call setAction.
                    animationController["Ataque_Sin_Escudo_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Ataque_Sin_Escudo_Grande", 0.2f);
		    		currentAnimation = "Ataque_Sin_Escudo_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
                {
                    animationController["Cubrirse_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Cubrirse_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "Cubrirse_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
                {
                    animationController["Cubrirse_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("Cubrirse_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "Cubrirse_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE)
                {
                    // Both static cover states play the walk cycle rather than the cover clip. No
                    // previousState table exists for COVER_STATIC_IDDLE or COVER_STATIC_MOVE, so
                    // once either is recorded, changeState finds no match until onceAnimation
                    // overwrites previousState.
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
                else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
                {
                    animationController["CicloCaminar_SinEscudo_General_Grande"].speed = offsetFrozen;
                    animationController.CrossFade("CicloCaminar_SinEscudo_General_Grande", 0.2f);
		    		currentAnimation = "CicloCaminar_SinEscudo_General_Grande";
                    previousState = enemy.state;
                }
            }

        }
}
