/*
 * Plays this enemy's legacy Animation clips according to the state held by its EnemyIAController.
 * Start caches the model's Animation and AnimationEventController, the enemy and mover components
 * and the FX pool, then registers attack events; these references must be set before onceAnimation
 * or changeState run. onceAnimation handles the one-shot states (death, hit and critical hit) and
 * returns control to the enemy through launchAnimation completion callbacks. changeState is a
 * transition table keyed on the last animated state and the current one. previousState is the
 * shared value that links successive calls, and many clip choices switch to a shieldless variant
 * when healthShield is zero or below.
 */
using UnityEngine;
using System;

/// <summary>
/// Overrides initEventAnimation, onceAnimation and changeState of the inherited enemy animation
/// controller; every field used here, such as enemy, animationController, previousState and
/// offsetFrozen, is inherited.
/// </summary>
public class AnimationVikingoController : AnimationEnemyController
{

    void Awake()
    {
        // Turning off useGUILayout lets Unity skip the GUI layout pass for this behaviour's OnGUI
        // events; nothing else is prepared before Start.
        this.useGUILayout = false;
    }

    // Use this for initialization
    void Start()
    {
		// Looks up the scene object named PoolFX only when no pool was assigned already, so an
		// existing assignment is kept; if no object has that name, Find returns null and the
		// chained GetComponent call throws.
		if( poolFX == null ) { poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>(); }
        // Both the Animation component and the AnimationEventController come from the child called
        // Model, not from this object; every CrossFade and clip lookup below goes through this
        // cached Animation.
        animationController = transform.FindChild("Model").animation;
        animationEventController = transform.FindChild("Model").GetComponent<AnimationEventController>();
        // enemy must be assigned before initEventAnimation runs on the last line, because that
        // method reads enemy.healthShield.
        enemy = GetComponent<EnemyIAController>();
        moveController = GetComponent<MoveEnemyController>();
		initEventAnimation ();
    }

	/// <summary>
	/// Registers two events on one attack clip, choosing the shielded or shieldless clip from
	/// healthShield at the moment this runs. Start calls it once, so the events stay on whichever
	/// clip matched the shield at that time. Nothing is added when the model has no
	/// AnimationEventController.
	/// </summary>
	public override void initEventAnimation () {
        if (animationEventController != null)
        {
            string animation = "Ataque_Sin_Escudo_Grande";
            // A healthShield above zero selects the shielded attack; zero or a negative value
            // keeps the shieldless one.
            if(enemy.healthShield>0f){
                animation = "Ataque_01_General_Grande";
            }
            AddAnimationEvent(animation, 0.5f);
            // Both calls use the same clip name, at 0.5 and then 1.25, so that single attack clip
            // carries both events and the other attack clip gets none.
            AddAnimationEvent(animation, 1.25f);
        }
    }

    /// <summary>
    /// Plays the one-shot clips for DEAD, HIT and HIT_CRITICAL and decides what the enemy does when
    /// they end; for any other enemy.state this method does nothing. Each branch writes
    /// previousState before starting its clip, so a later changeState call is keyed on the one-shot
    /// state.
    /// </summary>
    public override void onceAnimation()
    {

        if (enemy.state == EnemyIAController.ENEMY_STATE.DEAD)
        {
            // Once previousState is DEAD, changeState has no outer branch that matches it, so no
            // later state change can replace the death clip through that method.
            previousState = EnemyIAController.ENEMY_STATE.DEAD;
            string action = string.Empty;
            // Ordinary, cold, stun and poison deaths share one death clip, replaced by the
            // shieldless death clip when healthShield is zero or below.
            if (typeOfDead == Damage.TYPE.NORMAL || typeOfDead == Damage.TYPE.COLD || typeOfDead == Damage.TYPE.STUN || typeOfDead == Damage.TYPE.POISON)
            {
				action = "Muerte_01_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Muerte_SinEscudo_General_Grande";
                }
            } if (typeOfDead == Damage.TYPE.FIRE)
            {
                //Add particles FX active
				action = "Fatality_Fire_General_Grande";
                // The fire coroutine is given 3.25 here, and the electric one below is given 1.6;
                // each runs alongside the fatality clip that launchAnimation starts further down.
                StartCoroutine(PlayEffectFire(3.25f));
            } else if (typeOfDead == Damage.TYPE.ELECTRIC)
            {
                //Add particles FX active
				action = "Fatality_Electric_General_Grande";
                // Electric deaths have their own fatality clip; like fire and ice, this path has
                // no shieldless variant.
                StartCoroutine(PlayEffectElectric(1.6f));
            } else if (typeOfDead == Damage.TYPE.ICE)
            {
				action = "Fatality_Ice_General_Grande";
                // An ice death sets the clip speed and crossfades directly instead of going
                // through launchAnimation, so no DESTROY callback is scheduled on this path; the
                // enemy is moved to FROZEN_DEAD right after the crossfade starts.
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.FROZEN_DEAD);
            } else if(typeOfDead == Damage.TYPE.EXPLOSIVE){
                //Explode
				poolFX.Play(PoolFX.FX_TYPE.SKULL_EXPLODE_SMALL, transform.position, 2f);
            }

            // Every death type except ICE is started through launchAnimation, whose callback
            // switches the enemy to DESTROY. For EXPLOSIVE, and for any type that none of the
            // branches above names, action is still string.Empty when it reaches this call.
            if (typeOfDead != Damage.TYPE.ICE)
            {
                StartCoroutine(launchAnimation(action, delegate {
                        enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.DESTROY);
                }));
            }
        } else if (enemy.state == EnemyIAController.ENEMY_STATE.HIT)
        {
            // This check reads previousState before it is overwritten below. A hit that interrupts
            // SPECIAL_MOVE, COVER_MOVE, STUN or WAIT_FRONT_ENEMY calls ResetTimeMoving on the
            // enemy, while a hit from any other state leaves that timer alone.
            if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
            {
                enemy.ResetTimeMoving();
            } else if (previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE || previousState == EnemyIAController.ENEMY_STATE.STUN || previousState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
                enemy.ResetTimeMoving();
            }
            // Recording HIT here makes the next changeState call use its HIT origin table, which
            // picks the clip for whatever state the enemy takes after the hit.
            previousState = EnemyIAController.ENEMY_STATE.HIT;
            string action = "Danio_01_General_Grande";
            // A tower hit takes precedence over a shield hit. Each flag is consumed here so that
            // the next ordinary hit uses the normal clip.
            if (hitFromTower)
            {
                action = "Danio_Torre_General_Grande";
                hitFromTower = false;
            } else if (hitInShield)
            {
                action = "Danio_Escudo_General_Grande";
                hitInShield = false;
            }

            // waitingReturnAnimation stays true while the hit clip plays and is cleared only
            // inside the completion callback below.
            waitingReturnAnimation = true;
            // launchAnimation runs as a coroutine, and the delegate is its completion callback, so
            // this method returns immediately and does not wait for the clip to end.
            StartCoroutine(launchAnimation(action, delegate {
                waitingReturnAnimation = false;
                // On completion the enemy is switched to the state GetLastValidState returns, with
                // STOP passed for both arguments. changeState's HIT table covers MOVING, RUN,
                // SPECIAL_MOVE, DESTROY_OBSTACLE, MOVING_IN_LINE, STUN and WAIT_FRONT_ENEMY as
                // follow-up states.
                enemy.ChangeStateTo(enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.STOP, EnemyIAController.ENEMY_STATE.STOP));
            }));
        } else if (enemy.state == EnemyIAController.ENEMY_STATE.HIT_CRITICAL)
        {
            // A critical hit resets the move timer only when it interrupts SPECIAL_MOVE, a
            // narrower set of states than the ordinary hit above.
            if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
            {
                enemy.ResetTimeMoving();
            }
            previousState = EnemyIAController.ENEMY_STATE.HIT_CRITICAL;

            // Critical hits choose between the shielded and shieldless critical clips by
            // healthShield. This path neither reads nor clears the tower and shield-hit flags, so
            // any flag that is set stays set for the next ordinary hit.
            string action = "Danio_Critico_General_Grande";
            if(enemy.healthShield<=0f){
                action = "DanioCritico_SinEscudo_General_Grande";
            }

            // This uses the same return path as the ordinary hit: the flag is cleared in the
            // callback and the enemy goes back to GetLastValidState's answer, after which
            // changeState uses the HIT_CRITICAL table.
            waitingReturnAnimation = true;
            StartCoroutine(launchAnimation(action, delegate {
                waitingReturnAnimation = false;
                enemy.ChangeStateTo(enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.STOP, EnemyIAController.ENEMY_STATE.STOP));
            }));
        }
    }

    /// <summary>
    /// Picks a clip for the transition from previousState, the last state this controller animated,
    /// to enemy.state. Each handled pair sets the clip speed to offsetFrozen, crossfades over 0.2
    /// seconds, stores the clip name in currentAnimation and advances previousState. Any pair that
    /// is not listed changes nothing, previousState included, so the next call is still keyed on
    /// the older state.
    /// </summary>
    public override void changeState()
    {
		// INIT is the starting origin: the first state the enemy takes sets the opening clip. From
		// INIT only MOVING, RUN, MOVING_IN_LINE and STUN are handled.
		if (previousState == EnemyIAController.ENEMY_STATE.INIT) {
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
                string action = "CicloCaminar_General_Grande";
				if(enemy.healthShield<=0f){
					action = "CicloCaminar_SinEscudo_General_Grande";
				}
				// Speed is set on the AnimationState before the crossfade, so the clip blends in
				// already playing at the offsetFrozen rate; every branch below repeats this
				// two-step order.
				animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                // RUN uses the walk clip from INIT too; running and walking share that clip pair
                // in every table of this method.
                string action = "CicloCaminar_General_Grande";
				if(enemy.healthShield<=0f){
					action = "CicloCaminar_SinEscudo_General_Grande";
				}
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            } else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
                // All three movement states start the same walk clip from INIT; only the stored
                // previousState differs between them.
                string action = "CicloCaminar_General_Grande";
				if(enemy.healthShield<=0f){
					action = "CicloCaminar_SinEscudo_General_Grande";
				}
				animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
                // Stun picks between two stun clips by healthShield, with zero counting as having
                // no shield.
                string action = "Danio_Stun_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Danio_Stun_SIN_ESCUDO_Mediano";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
        {
			// From WAIT_FRONT_ENEMY, MOVING_IN_LINE matches this first branch, so of the two
			// states named in the next condition only MOVING ever reaches it.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
                string action = "CicloCaminar_General_Grande";
				if(enemy.healthShield<=0f){
					action = "CicloCaminar_SinEscudo_General_Grande";
				}
				animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING || enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string action = "CicloCaminar_General_Grande";
				if(enemy.healthShield<=0f){
					action = "CicloCaminar_SinEscudo_General_Grande";
				}
				animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
                string action = "Danio_Stun_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Danio_Stun_SIN_ESCUDO_Mediano";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
            {
                string action = "Cubrirse_General_Grande";
                // Random.Range with integer bounds excludes the upper bound, so random runs from 0
                // to 98. With percSpecialAnimation at 20, the rolls 0 to 19 choose the laugh clip,
                // which is 20 of 99 outcomes.
                int random = UnityEngine.Random.Range(0, 99);
                // The laugh roll is checked first, so it wins even when the shield is gone. Only a
                // failed roll falls through to the shieldless special clip or, while the shield
                // holds, to the cover clip.
                if (random < percSpecialAnimation)
                {
                    action = "Risa_General_Grande";
                } else if (enemy.healthShield <= 0f)
                {
                    action = "Special_GladiadorPesado";
                }
                animationController[action].speed = offsetFrozen;
                // timeSpecialMove receives AnimationState.length, the clip's length in seconds at
                // speed 1, and it is set before the crossfade starts.
                enemy.timeSpecialMove = animationController[action].length;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            }
		}else if (previousState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
        {
            // From MOVING_IN_LINE the enemy can attack an obstacle, switch silently to MOVING,
            // wait behind another enemy, cover, be stunned or start a special move.
            if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
            {
				// A bare action here would refer to the local string declared two lines below and
				// would not compile, so this. selects the inherited field whose value goes to
				// setAction before the attack clip starts.
				setAction(this.action);

                string action = "Ataque_01_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Ataque_Sin_Escudo_Grande";
                }
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            } else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                // Only the origin changes: no clip is started, so whichever clip is current keeps
                // playing.
                previousState = enemy.state;
            } else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
            {
                // The wait uses the idle clip or its shieldless variant, whose name begins in
                // lower case; Animation looks clips up by exact name.
                string action = "Iddle_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "iddle_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				previousState = enemy.state;
            } else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
            {
				// Covering plays the cover clip, or the shieldless special clip when healthShield
				// is zero or below, and like a special move it stores the clip length in
				// timeSpecialMove.
				string action = "Cubrirse_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Special_GladiadorPesado";
                }
                animationController[action].speed = offsetFrozen;
                enemy.timeSpecialMove = animationController[action].length;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				previousState = enemy.state;
            }else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
                string action = "Danio_Stun_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Danio_Stun_SIN_ESCUDO_Mediano";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
            {
                // This uses the same 0-to-98 roll and the same precedence as the special move from
                // WAIT_FRONT_ENEMY.
                string action = "Cubrirse_General_Grande";
                int random = UnityEngine.Random.Range(0, 99);
                if (random < percSpecialAnimation)
                {
                    action = "Risa_General_Grande";
                }
                else if (enemy.healthShield <= 0f)
                {
                    action = "Special_GladiadorPesado";
                }
                animationController[action].speed = offsetFrozen;
                enemy.timeSpecialMove = animationController[action].length;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            }
        }else if (previousState == EnemyIAController.ENEMY_STATE.MOVING)
        {
			// MOVING is the widest origin table. It handles special moves, obstacles, both wall
			// states, running, waiting, covering and stun, plus a silent switch to MOVING_IN_LINE.
			if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
            {
                string action = "Cubrirse_General_Grande";
                int random = UnityEngine.Random.Range(0, 99);
                if (random < percSpecialAnimation)
                {
                    action = "Risa_General_Grande";
                }
                else if (enemy.healthShield <= 0f)
                {
                    action = "Special_GladiadorPesado";
                }
                animationController[action].speed = offsetFrozen;
                enemy.timeSpecialMove = animationController[action].length;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            } else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
            {
				// setAction receives the field value before the attack clip starts, the same order
				// used by every DESTROY_OBSTACLE and IN_MINI_WALL branch.
				setAction(this.action);

                string action = "Ataque_01_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Ataque_Sin_Escudo_Grande";
                }
                animationController[action].speed = offsetFrozen;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				previousState = enemy.state;
            } else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL)
            {
				setAction(this.action);

                string action = "Ataque_01_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Ataque_Sin_Escudo_Grande";
                }
                animationController[action].speed = offsetFrozen;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				// IN_MINI_WALL plays the obstacle attack but records DESTROY_OBSTACLE as
				// previousState, so the transition out of it goes through the DESTROY_OBSTACLE
				// table.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
            } else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
            {
				// Reaching the enemy wall plays the cover clip, not an attack, and sets
				// timeSpecialMove from that clip's length.
				string action = "Cubrirse_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Special_GladiadorPesado";
                }
                animationController[action].speed = offsetFrozen;
                enemy.timeSpecialMove = animationController[action].length;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				previousState = enemy.state;
            } else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                // MOVING to RUN crossfades to the same walk clip that MOVING already uses.
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            } else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
            {
                string action = "Iddle_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "iddle_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				previousState = enemy.state;
            } else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
            {
				string action = "Cubrirse_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Special_GladiadorPesado";
                }
                animationController[action].speed = offsetFrozen;
                enemy.timeSpecialMove = animationController[action].length;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				previousState = enemy.state;
            }else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
                string action = "Danio_Stun_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Danio_Stun_SIN_ESCUDO_Mediano";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
				// Only the origin is updated, and no clip change happens when the enemy starts
				// moving in line from MOVING.
				previousState = enemy.state;
			}
        } else if (previousState == EnemyIAController.ENEMY_STATE.RUN)
        {
			// From RUN only obstacle, wall and MOVING transitions are handled; any other new state
			// leaves previousState at RUN.
			if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
            {
				setAction(this.action);

                string action = "Ataque_01_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Ataque_Sin_Escudo_Grande";
                }
                animationController[action].speed = offsetFrozen;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				// The literal DESTROY_OBSTACLE stored here equals enemy.state, since that is the
				// state this branch matched.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
            }else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL)
            {
				setAction(this.action);

                string action = "Ataque_01_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Ataque_Sin_Escudo_Grande";
                }
                animationController[action].speed = offsetFrozen;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
            }else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
            {
				string action = "Cubrirse_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Special_GladiadorPesado";
                }
                animationController[action].speed = offsetFrozen;
                enemy.timeSpecialMove = animationController[action].length;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                // RUN back to MOVING crossfades to the walk clip that RUN used.
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            }
        }else if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
        {
			// Leaving SPECIAL_MOVE replaces the special clip whose length went to timeSpecialMove.
			// COVER_MOVE, IN_MINI_WALL and IN_ENEMY_WALL are not handled from this origin.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            }else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            }else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
                string action = "Danio_Stun_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Danio_Stun_SIN_ESCUDO_Mediano";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
            {
				setAction(this.action);

                // An obstacle attack after a special move records DESTROY_OBSTACLE, so the next
                // transition uses the DESTROY_OBSTACLE table.
                string action = "Ataque_01_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Ataque_Sin_Escudo_Grande";
                }
                animationController[action].speed = offsetFrozen;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
            {
                string action = "Iddle_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "iddle_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				previousState = enemy.state;
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
        {
			// After an obstacle attack only movement and stun are handled; any other new state
			// starts no clip and keeps DESTROY_OBSTACLE as the origin.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
                string action = "Danio_Stun_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Danio_Stun_SIN_ESCUDO_Mediano";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.HIT)
        {
			// This table applies while previousState is the HIT that onceAnimation recorded, so it
			// picks the clip for the first state handled after a hit.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            }else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
            {
                string action = "Cubrirse_General_Grande";
                // This uses the same 0-to-98 roll against percSpecialAnimation as every other
                // special move, with the laugh checked first.
                int random = UnityEngine.Random.Range(0, 99);
                if (random < percSpecialAnimation)
                {
                    action = "Risa_General_Grande";
                }
                else if (enemy.healthShield <= 0f)
                {
                    action = "Special_GladiadorPesado";
                }
                animationController[action].speed = offsetFrozen;
                enemy.timeSpecialMove = animationController[action].length;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            }else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
            {
				setAction(this.action);

                string action = "Ataque_01_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Ataque_Sin_Escudo_Grande";
                }
                animationController[action].speed = offsetFrozen;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				// As in the other obstacle branches, DESTROY_OBSTACLE becomes the origin for the
				// next call.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				previousState = enemy.state;
            }else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
            {
                // In this path the stun clip follows healthShield like every other stun path.
                string action = "Danio_Stun_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Danio_Stun_SIN_ESCUDO_Mediano";
                }
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            }
            else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
            {
                // A wait right after a hit switches to the idle pair chosen by healthShield.
                string action = "Iddle_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "iddle_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
			}
        } else if (previousState == EnemyIAController.ENEMY_STATE.HIT_CRITICAL)
        {
			// HIT_CRITICAL has the same seven follow-up states as HIT, and each picks its clip by
			// healthShield in the same way.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
            {
                // The special move after a critical hit rolls and chooses exactly as after an
                // ordinary hit.
                string action = "Cubrirse_General_Grande";
                int random = UnityEngine.Random.Range(0, 99);
                if (random < percSpecialAnimation)
                {
                    action = "Risa_General_Grande";
                }
                else if (enemy.healthShield <= 0f)
                {
                    action = "Special_GladiadorPesado";
                }
                animationController[action].speed = offsetFrozen;
                enemy.timeSpecialMove = animationController[action].length;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            }else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
            {
				setAction(this.action);

                string action = "Ataque_01_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Ataque_Sin_Escudo_Grande";
                }
                animationController[action].speed = offsetFrozen;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                // This walk clip checks healthShield like the other walk clips.
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
            {
                string action = "Danio_Stun_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Danio_Stun_SIN_ESCUDO_Mediano";
                }
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            }else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
            {
                // A wait after a critical hit plays the idle clip, or its shieldless variant when
                // healthShield is zero or below.
                string action = "Iddle_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "iddle_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
        {
			// The IN_ENEMY_WALL origin leaves the cover clip for movement or stun. From here,
			// SPECIAL_MOVE, WAIT_FRONT_ENEMY and DESTROY_OBSTACLE start no clip.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            }
		
			// This if starts a separate chain instead of continuing the one above. Since
			// enemy.state is not changed between the two chains and holds a single value, at most
			// one of the four branches runs per call.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
                // A stun at the enemy wall replaces the cover clip with the stun clip pair.
                string action = "Danio_Stun_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Danio_Stun_SIN_ESCUDO_Mediano";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE)
        {
			// The COVER_MOVE origin mirrors IN_ENEMY_WALL: movement states return to the walk clip
			// and STUN plays the stun clip, with the same split into two if chains.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}
		
			// As with the enemy wall, this second chain can only match when neither MOVING nor RUN
			// did.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
                string action = "Danio_Stun_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Danio_Stun_SIN_ESCUDO_Mediano";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}
		}else if (previousState == EnemyIAController.ENEMY_STATE.STUN)
        {
			// STUN has the most exits, including both static cover states, which are handled from
			// no other origin.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
            {
                // A wait after a stun plays the idle clip pair.
                string action = "Iddle_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "iddle_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            }else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
            {
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
            {
                // The special move after a stun uses the same roll and precedence as elsewhere,
                // and it sets timeSpecialMove before the crossfade.
                string action = "Cubrirse_General_Grande";
                int random = UnityEngine.Random.Range(0, 99);
                if (random < percSpecialAnimation)
                {
                    action = "Risa_General_Grande";
                }
                else if (enemy.healthShield <= 0f)
                {
                    action = "Special_GladiadorPesado";
                }
                animationController[action].speed = offsetFrozen;
                enemy.timeSpecialMove = animationController[action].length;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
            } else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
            {
				// Before the attack clip starts, the field value goes to setAction as in every
				// other obstacle branch; here enemy.state, which is DESTROY_OBSTACLE, becomes the
				// origin.
				setAction(this.action);

                string action = "Ataque_01_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Ataque_Sin_Escudo_Grande";
                }
                animationController[action].speed = offsetFrozen;
				animationController.CrossFade(action, 0.2f);
				currentAnimation = action;
				previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
            {
                // Reaching the enemy wall and entering COVER_MOVE after a stun both play the cover
                // clip pair and refresh timeSpecialMove from its length.
                string action = "Cubrirse_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Special_GladiadorPesado";
                }
                animationController[action].speed = offsetFrozen;
                enemy.timeSpecialMove = animationController[action].length;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
            {
                string action = "Cubrirse_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "Special_GladiadorPesado";
                }
                animationController[action].speed = offsetFrozen;
                enemy.timeSpecialMove = animationController[action].length;
                animationController.CrossFade(action, 0.2f);
                currentAnimation = action;
                previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE)
            {
                // COVER_STATIC_IDDLE and COVER_STATIC_MOVE both play the walk clip pair after a
                // stun, not a cover or idle clip.
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
            {
                // Only this STUN table handles COVER_STATIC_MOVE; from any other origin this state
                // starts no clip and leaves previousState unchanged.
                string action = "CicloCaminar_General_Grande";
                if(enemy.healthShield<=0f){
                    action = "CicloCaminar_SinEscudo_General_Grande";
                }
                animationController[action].speed = offsetFrozen;
               animationController.CrossFade(action, 0.2f);
               currentAnimation = action;
               previousState = enemy.state;
			}
		}
    }
}
