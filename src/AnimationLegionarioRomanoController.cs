/*
 * Drives the legacy Animation component on the enemy's "Model" child from the state held by
 * EnemyIAController. Start gathers the effect pool, the animation, event, AI and movement
 * components, then registers events on the attack clip. onceAnimation handles one-shot reactions
 * (death, hit, critical hit) by starting a clip coroutine whose callback hands control back to the
 * AI. changeState is a two-level lookup on the pair (previousState, enemy.state) that cross-fades
 * the matching looping clip. previousState is the memory both methods share: each handled case
 * rewrites it, and each later lookup starts from it.
 */
using UnityEngine;

/**************************************************************
 * Controla ALL animaciones del enemigo LegionarioRomano.
 **************************************************************/
public class AnimationLegionarioRomanoController: AnimationEnemyController 
{
    /// <summary>
    /// Turning off useGUILayout skips Unity's OnGUI layout pass for this behaviour, and Awake
    /// applies it before Start runs.
    /// </summary>
    void Awake()
    {
		useGUILayout = false;
    }
    
    /// <summary>
    /// The lookups must finish before initEventAnimation, because that method tests
    /// animationEventController for null; calling it first would register no events. If the "Model"
    /// child is missing, FindChild yields null and the member access on it throws.
    /// </summary>
    void Start () 
    {
		// A poolFX that is already assigned is kept; only a null one triggers the scene-wide
		// search by object name.
		if(poolFX == null)
		{
			// GameObject.Find looks for an object named PoolFX. If none exists, GetComponent is
			// called on null and Start stops with a NullReferenceException before any later field
			// is set.
			poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
		}
		
	    // animationController is the Animation on the child, not on this object, so every clip
	    // lookup and CrossFade below acts on the model.
	    animationController = transform.FindChild("Model").animation;
		// Read from the same child as the Animation; initEventAnimation registers events only when
		// this is non-null.
		animationEventController = transform.FindChild("Model").GetComponent<AnimationEventController>();		
		// enemy supplies state, IsDead, healthShield, timeSpecialMove and the state-change calls
		// that onceAnimation and changeState both rely on.
		enemy = GetComponent<EnemyIAController>();
		moveController = GetComponent<MoveEnemyController>();
        initEventAnimation();		
	}
	
	/**
	 * Inicia todos los eventos de disparo por animacion.
	 */
	public override void initEventAnimation()
	{
		// Both events go on the attack combo clip, the clip played by every DESTROY_OBSTACLE and
		// IN_MINI_WALL branch of changeState. Without an event controller on the model, nothing is
		// added and the clip plays with no events.
		if(animationEventController != null)
		{
			//Eventos de los enemigos Legionarios Romanos.
			AddAnimationEvent("Ataque_Combo_LegionarioRomano", 0.5f);
			// A second event on the same clip, 0.75 after the first, so one combo carries two
			// trigger points.
			AddAnimationEvent("Ataque_Combo_LegionarioRomano", 1.25f);
		}		
	}
	
	/// <summary>
	/// The reactions are checked in a fixed order: death first, so a dead enemy still in HIT state
	/// gets the death clip, then HIT, then HIT_CRITICAL. Any other state does nothing here. Each
	/// reaction sets previousState itself, and that decides which block of changeState handles the
	/// next state.
	/// </summary>
	public override void onceAnimation()
	{
		if(enemy.IsDead)
		{
			// Setting DEAD shuts out changeState, which has no block for a previous DEAD state. No
			// later state change can replace the death clip.
			previousState = EnemyIAController.ENEMY_STATE.DEAD;
			// No clip name is chosen for EXPLOSIVE or for any damage type not listed below. The
			// variable is still passed to launchAnimation at the end.
			string animationDead = string.Empty;			
			// NORMAL, STUN and POISON deaths share the plain death clip.
			if(typeOfDead == Damage.TYPE.NORMAL || typeOfDead == Damage.TYPE.STUN || typeOfDead == Damage.TYPE.POISON)
			{
				animationDead = "Muerte_01_General_Mediano";				
			}
			else if(typeOfDead == Damage.TYPE.FIRE)
			{
				animationDead = "Fatality_Fire_Mediano";
				// The fire fatality clip is paired with the PlayEffectFire coroutine, started in
				// the same frame with 3.25f passed in.
				StartCoroutine(PlayEffectFire(3.25f));
			}
			else if(typeOfDead == Damage.TYPE.ELECTRIC)
			{
				animationDead = "Fatality_Electric_Mediano";
				// Same pairing for electric deaths: the electric fatality clip plus the
				// PlayEffectElectric coroutine, started with 1.6f.
				StartCoroutine(PlayEffectElectric(1.6f));
			}
			else if(typeOfDead == Damage.TYPE.ICE)
			{
				// Ice is the only death whose clip is cross-faded here directly instead of going
				// through launchAnimation. It moves the enemy to FROZEN_DEAD rather than DESTROY,
				// so no destroy callback is queued for it.
				animationDead = "Fatality_Ice_Mediano";				
				animationController[animationDead].speed = offsetFrozen;		
				animationController.CrossFade(animationDead, 0.2f);     
				currentAnimation = animationDead;
				enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.FROZEN_DEAD);
			}
			else if(typeOfDead == Damage.TYPE.EXPLOSIVE)
			{
				// An explosive death only spawns a pooled skull effect at the enemy's current
				// position, with 2.0f passed to Play.
				poolFX.Play(PoolFX.FX_TYPE.SKULL_EXPLODE_SMALL, transform.position, 2.0f);
			}
			
			//Destroy enemy
			if(typeOfDead != Damage.TYPE.ICE)
			{
				// Every non-ice death, explosive included, goes through launchAnimation with a
				// 0.2f argument. The callback it receives switches the enemy to DESTROY, so
				// removal waits until launchAnimation invokes that callback.
				StartCoroutine(launchAnimation(animationDead, new System.Action(()=>
				{
					enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.DESTROY);
				}), 0.2f));
			}
		}
		else if(enemy.state == EnemyIAController.ENEMY_STATE.HIT)
		{
			//Reset time moving.
			if(previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				// A hit that interrupts a special move clears the special-move bookkeeping as well
				// as the moving timer. From NONE or COVER_MOVE only the timer is reset, and from
				// any other previous state neither is reset.
				ResetSpecialMove();
				enemy.ResetTimeMoving();
			}
			else if(previousState == EnemyIAController.ENEMY_STATE.NONE || previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE)
			{
				enemy.ResetTimeMoving();
			}
			
			// Recording HIT before the clip starts makes the next changeState call use its HIT
			// block, which maps the state the AI returns to onto a looping clip.
			previousState = EnemyIAController.ENEMY_STATE.HIT;
			// Default hit clip. Tower hits take precedence over shield hits: if both flags are
			// set, only hitFromTower is cleared, and hitInShield stays set for the next hit.
			string animation = "Danio_01_General_Mediano";			
			if(hitFromTower)
			{
				animation = "Danio_Torre_General_Mediano";
				// The tower flag is consumed here so it applies to only one hit; the shield flag
				// is consumed the same way below.
				hitFromTower = false;
			}
			else if(hitInShield)
			{
				animation = "Danio_05_Escudo_General_Mediano";
				hitInShield = false;
			}
			
			// waitingReturnAnimation stays true from here until the callback below runs, covering
			// the whole hit clip.
			waitingReturnAnimation = true;			
			StartCoroutine(launchAnimation(animation, new System.Action(()=>
			{
		        waitingReturnAnimation = false;
				// When the callback fires, the AI is sent to the state GetLastValidState returns
				// for STOP. That state then reaches changeState while previousState is still HIT.
				enemy.ChangeStateTo(enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.STOP));
			}), 0.2f));
		}
		else if(enemy.state == EnemyIAController.ENEMY_STATE.HIT_CRITICAL)
		{
			// A critical hit resets only the moving timer, and only when it interrupts a special
			// move. Unlike a normal hit, it calls no ResetSpecialMove and has no tower or shield
			// clip variants.
			if(previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				enemy.ResetTimeMoving();
			}
			
			previousState = EnemyIAController.ENEMY_STATE.HIT_CRITICAL;				
			// Same return pattern as the normal hit: the flag is raised for the clip and cleared
			// in the callback, which picks the next state through GetLastValidState(STOP). Here
			// the result is handled by changeState's HIT_CRITICAL block.
			waitingReturnAnimation = true;
			StartCoroutine(launchAnimation("Danio_02_General_Mediano", new System.Action(()=>
			{
				waitingReturnAnimation = false;
				enemy.ChangeStateTo(enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.STOP));
			}), 0.2f));
		}
	}
	
	/// <summary>
	/// The outer chain picks the block for where the enemy was, and the inner chain picks the clip
	/// for where it is now. Most handled pairs set the clip's speed, cross-fade over 0.2 seconds,
	/// record currentAnimation and update previousState. An unhandled pair, such as STUN followed
	/// by STUN or any pair with a previous DEAD, changes nothing. Each handled branch leaves
	/// previousState equal to a state its own block does not map, so a second call with an
	/// unchanged state does nothing.
	/// </summary>
	public override void changeState()
	{
		// While previousState is NONE, only the three walking states are mapped. A first state of
		// any other kind keeps previousState at NONE and starts no clip.
		if(previousState == EnemyIAController.ENEMY_STATE.NONE)
		{
		    if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				// A healthShield at or below zero, negative values included, selects the unarmed
				// walk; a shield of 0.1 still gets the armed clip.
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				// Speed is set on the AnimationState before the fade, so the clip enters at
				// offsetFrozen's rate instead of whatever speed it last had.
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
				// RUN reuses the walking clips. Only the value recorded in previousState tells
				// running from walking.
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
		{
			// Coming out of a wait, MOVING_IN_LINE is caught by this first branch. The next
			// branch, although it also lists MOVING_IN_LINE, is reached only for MOVING.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING || enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				// The stun clip follows the shield like the walk does: the CON_ESCUDO clip while
				// healthShield is above zero, the SIN_ESCUDO clip at zero or below.
				string animationName = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;		
				animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				// The default is the cover clip. Random.Range with ints excludes its upper bound,
				// so rnd runs from 0 to 98; with percSpecialAnimation at 30, the values 0–29 (30
				// of 99) pick the special clip. The shield is checked only when that roll fails,
				// and it swaps in the idle clip at zero shield or below.
				string animationName = "Cubrirse_LegionarioRomano";
				int rnd = Random.Range(0, 99);
				if(rnd < percSpecialAnimation)
				{
					animationName = "Especial_General_Mediano";
				}
				else if(enemy.healthShield <= 0.0f)
				{
					animationName = "Iddle_01_General_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
				// timeSpecialMove takes the clip length stored on the AnimationState. That length
				// is the clip's own duration and ignores the speed just set, so a 2-second clip
				// reports 2 even at speed 0.5.
				enemy.timeSpecialMove = animationController[animationName].length;
				animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
		{
			if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				// setAction(action) runs before the combo clip starts, ahead of the events
				// registered on this clip at 0.5 and 1.25.
				setAction(action);
				animationController["Ataque_Combo_LegionarioRomano"].speed = offsetFrozen;			
		        animationController.CrossFade("Ataque_Combo_LegionarioRomano", 0.2f);
				currentAnimation = "Ataque_Combo_LegionarioRomano";
				previousState = enemy.state;                        
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				// A switch from MOVING_IN_LINE to MOVING only rewrites previousState. The walk
				// clip already playing is kept, even if healthShield has since dropped to zero.
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				// Waiting behind another enemy plays the idle clip, with no shield check.
				animationController["Iddle_01_General_Mediano"].speed = offsetFrozen;			
		        animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				currentAnimation = "Iddle_01_General_Mediano";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
			{
				animationController["Cubrirse_LegionarioRomano"].speed = offsetFrozen;		
				animationController.CrossFade("Cubrirse_LegionarioRomano", 0.2f);    
				currentAnimation = "Cubrirse_LegionarioRomano";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animationName = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;		
				animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animationName = "Cubrirse_LegionarioRomano";
				int rnd = Random.Range(0, 99);
				if(rnd < percSpecialAnimation)
				{
					animationName = "Especial_General_Mediano";
				}
				else if(enemy.healthShield <= 0.0f)
				{
					animationName = "Iddle_01_General_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.MOVING)
		{
			if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animationName = "Cubrirse_LegionarioRomano";
				int rnd = Random.Range(0, 99);
				if(rnd < percSpecialAnimation)
				{
					animationName = "Especial_General_Mediano";
				}
				else if(enemy.healthShield <= 0.0f)
				{
					animationName = "Iddle_01_General_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				setAction(action);
				animationController["Ataque_Combo_LegionarioRomano"].speed = offsetFrozen;			
		        animationController.CrossFade("Ataque_Combo_LegionarioRomano", 0.2f);
				currentAnimation = "Ataque_Combo_LegionarioRomano";
				previousState = enemy.state;                        
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL)
			{
				// IN_MINI_WALL plays the same attack as DESTROY_OBSTACLE and records previousState
				// as DESTROY_OBSTACLE, not IN_MINI_WALL. The next transition is therefore looked
				// up in the DESTROY_OBSTACLE block. For example, MOVING, then IN_MINI_WALL, then
				// RUN plays walk, combo, walk.
				setAction(action);
				animationController["Ataque_Combo_LegionarioRomano"].speed = offsetFrozen;			
		        animationController.CrossFade("Ataque_Combo_LegionarioRomano", 0.2f);
				currentAnimation = "Ataque_Combo_LegionarioRomano";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;    
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
			{
				// Reaching the enemy wall plays the cover clip, the same one COVER_MOVE uses, with
				// no shield variant. Leaving it is handled by the IN_ENEMY_WALL block, which maps
				// only the walking states and STUN.
				animationController["Cubrirse_LegionarioRomano"].speed = offsetFrozen;			
		        animationController.CrossFade("Cubrirse_LegionarioRomano", 0.2f);
				currentAnimation = "Cubrirse_LegionarioRomano";
				previousState = enemy.state;                        
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}				
				
				animationController[animationName].speed = offsetFrozen;			
		        animationController.CrossFade(animationName, 0.2f);
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				animationController["Iddle_01_General_Mediano"].speed = offsetFrozen;			
		        animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				currentAnimation = "Iddle_01_General_Mediano";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
			{
				animationController["Cubrirse_LegionarioRomano"].speed = offsetFrozen;		
				animationController.CrossFade("Cubrirse_LegionarioRomano", 0.2f);    
				currentAnimation = "Cubrirse_LegionarioRomano";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animationName = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;		
				animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				// Mirror of the MOVING_IN_LINE to MOVING case: the state is recorded and the clip
				// is left untouched.
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.RUN)
		{
			// The RUN block maps only the obstacle states, the enemy wall and MOVING. A RUN
			// followed by STUN finds no branch, so the walk clip keeps playing and previousState
			// stays RUN.
			if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				setAction(action);
				animationController["Ataque_Combo_LegionarioRomano"].speed = offsetFrozen;			
		        animationController.CrossFade("Ataque_Combo_LegionarioRomano", 0.2f);
				currentAnimation = "Ataque_Combo_LegionarioRomano";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;                        
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL)
			{				
				setAction(action);				
				animationController["Ataque_Combo_LegionarioRomano"].speed = offsetFrozen;			
		        animationController.CrossFade("Ataque_Combo_LegionarioRomano", 0.2f);
				currentAnimation = "Ataque_Combo_LegionarioRomano";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
			{
				// This branch drives the "Model" child's animationController.
				animationController["Cubrirse_LegionarioRomano"].speed = offsetFrozen;		
				animationController.CrossFade("Cubrirse_LegionarioRomano", 0.2f);    
				currentAnimation = "Cubrirse_LegionarioRomano";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				// The walk clip depends on healthShield and plays on the model child.
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
		{
		    // Leaving a special move picks the clip for the new state. The timeSpecialMove value
		    // set on entry is not touched here.
		    if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animationName = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
				animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				setAction(action);
				animationController["Ataque_Combo_LegionarioRomano"].speed = offsetFrozen;			
		        animationController.CrossFade("Ataque_Combo_LegionarioRomano", 0.2f);
				currentAnimation = "Ataque_Combo_LegionarioRomano";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;                        
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				animationController["Iddle_01_General_Mediano"].speed = offsetFrozen;			
		        animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				currentAnimation = "Iddle_01_General_Mediano";
				previousState = enemy.state;
			}
			// This test is a separate if rather than part of the chain above. Every branch above
			// needs a different state, so it runs only when enemy.state is MOVING_IN_LINE, giving
			// the same result as an else-if.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
		{
			// Obstacle attacks end here, including IN_MINI_WALL attacks recorded as
			// DESTROY_OBSTACLE. Only the walking states and STUN switch the clip, so a special
			// move or a wait right after an attack starts no new clip.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animationName = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;		
				animationController.CrossFade(animationName, 0.2f);    
				currentAnimation = animationName;
				previousState = enemy.state;
			}
		}
	    else if(previousState == EnemyIAController.ENEMY_STATE.HIT)
		{
			// After a hit, the state chosen by the callback arrives here. COVER_MOVE,
			// IN_ENEMY_WALL or IN_MINI_WALL after a hit has no branch, so previousState stays HIT
			// and no new clip starts.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animationName = "Cubrirse_LegionarioRomano";
				// Same roll as the other special-move branches: each entry into the state draws a
				// fresh number from 0 to 98.
				int rnd = Random.Range(0, 99);
				if(rnd < percSpecialAnimation)
				{
					animationName = "Especial_General_Mediano";
				}
				else if(enemy.healthShield <= 0.0f)
				{
					animationName = "Iddle_01_General_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				setAction(action);
				animationController["Ataque_Combo_LegionarioRomano"].speed = offsetFrozen;			
		        animationController.CrossFade("Ataque_Combo_LegionarioRomano", 0.2f);
				currentAnimation = "Ataque_Combo_LegionarioRomano";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;                        
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animationName = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				animationController["Iddle_01_General_Mediano"].speed = offsetFrozen;			
		        animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				currentAnimation = "Iddle_01_General_Mediano";
				previousState = enemy.state;
			}
		}
	    else if(previousState == EnemyIAController.ENEMY_STATE.HIT_CRITICAL)
		{
			// Same targets and clips as the HIT block, so an enemy returns from a critical hit
			// exactly as it does from a normal one.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animationName = "Cubrirse_LegionarioRomano";
				int rnd = Random.Range(0, 99);
				if(rnd < percSpecialAnimation)
				{
					animationName = "Especial_General_Mediano";
				}
				else if(enemy.healthShield <= 0.0f)
				{
					animationName = "Iddle_01_General_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				setAction(action);
				animationController["Ataque_Combo_LegionarioRomano"].speed = offsetFrozen;			
		        animationController.CrossFade("Ataque_Combo_LegionarioRomano", 0.2f);
				currentAnimation = "Ataque_Combo_LegionarioRomano";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;                        
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animationName = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				animationController["Iddle_01_General_Mediano"].speed = offsetFrozen;			
		        animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				currentAnimation = "Iddle_01_General_Mediano";
				previousState = enemy.state;
			}
		}
	    else if(previousState == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
		{
			// Leaving the enemy wall maps only to the three walking states and STUN. The walk or
			// stun variant is picked from healthShield at the moment of leaving.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animationName = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE)
		{
			// The same four exits as the IN_ENEMY_WALL block, with the same clips.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN)
			{
				string animationName = "Danio_Stun_CON_ESCUDO_Mediano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Danio_Stun_SIN_ESCUDO_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;		
				animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.STUN)
		{
			// RUN and IN_MINI_WALL are not among the exits from a stun, so either state right
			// after a stun leaves previousState at STUN and starts no new clip.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				animationController["Iddle_01_General_Mediano"].speed = offsetFrozen;			
		        animationController.CrossFade("Iddle_01_General_Mediano", 0.2f);
				currentAnimation = "Iddle_01_General_Mediano";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING)
			{
				string animationName = "Ciclo_Caminar_LegionarioRomano";
				if(enemy.healthShield <= 0.0f)
				{
					animationName = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
		        animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animationName = "Cubrirse_LegionarioRomano";
				int rnd = Random.Range(0, 99);
				if(rnd < percSpecialAnimation)
				{
					animationName = "Especial_General_Mediano";
				}
				else if(enemy.healthShield <= 0.0f)
				{
					animationName = "Iddle_01_General_Mediano";
				}
				
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				animationController.CrossFade(animationName, 0.2f);     
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				setAction(action);
				animationController["Ataque_Combo_LegionarioRomano"].speed = offsetFrozen;			
		        animationController.CrossFade("Ataque_Combo_LegionarioRomano", 0.2f);
				currentAnimation = "Ataque_Combo_LegionarioRomano";
				// The RUN, SPECIAL_MOVE, HIT and HIT_CRITICAL blocks write DESTROY_OBSTACLE as a
				// constant, while this branch copies enemy.state. Both give DESTROY_OBSTACLE,
				// because the branch runs only in that state.
				previousState = enemy.state;                        
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
			{
				// This branch also plays the cover clip on the model child.
				animationController["Cubrirse_LegionarioRomano"].speed = offsetFrozen;		
				animationController.CrossFade("Cubrirse_LegionarioRomano", 0.2f);    
				currentAnimation = "Cubrirse_LegionarioRomano";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
			{
				// The cover clip has no shield variant, so an enemy that has lost its shield still
				// takes cover with the same clip.
				animationController["Cubrirse_LegionarioRomano"].speed = offsetFrozen;		
				animationController.CrossFade("Cubrirse_LegionarioRomano", 0.2f);    
				currentAnimation = "Cubrirse_LegionarioRomano";
				previousState = enemy.state;
			}
		}
	}
}
