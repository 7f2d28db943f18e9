/*
 * Drives the legacy Animation clips and spell attacks of one enemy type by reacting to the state
 * held in its EnemyIAController. changeState works as a transition table from the last animated
 * state to the AI's current state, and each attack branch installs DesactiveMagicShield through
 * setAction. That method installs ThrowMagic, and the third ThrowMagic installs
 * ActivateMagicShield, so the steps shield down, shots and shield up replace one another as the
 * installed action. onceAnimation plays the one-shot death, hit and critical-hit clips and hands a
 * state back to the AI in their callbacks. Projectiles come from a static pool that every instance
 * shares: Start creates it, and InstantiateMagic reuses or grows it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// enemy, animationController, animationEventController, moveController, poolFX, previousState and
/// offsetFrozen are base-class fields. Start fills the first five, and changeState and
/// onceAnimation read them without null checks, so Start must run before either is called.
/// </summary>
public class AnimationBrujoController : AnimationEnemyController {
	
	/// <summary>
	/// Prefab cloned when the pool has no inactive projectile. It must carry a MagicThrowable
	/// component, because InstantiateMagic calls SetDamage on the result of GetComponent directly.
	/// </summary>
	public GameObject magic;
	/// <summary>
	/// Spawn point for every shot except one whose CreateMagic reads a count of exactly 2.
	/// </summary>
	public Transform magicParent_1;
	/// <summary>
	/// Spawn point used only when CreateMagic reads countMagicMissile as 2, which is the second
	/// shot after the shield drops.
	/// </summary>
	public Transform magicParent_2;
	/// <summary>
	/// Visual shield object. The two shield methods switch it on and off together with the AI's
	/// shield flag.
	/// </summary>
	public GameObject magicShield;
	private int instantMagic = 0;
	/// <summary>
	/// Static, so one pool serves all instances of this class and its subclasses. It stays null
	/// until the first Start runs. This class never removes entries, so destroyed projectiles stay
	/// in the list and compare equal to null.
	/// </summary>
	protected static List<GameObject> magicInstances = null;
	/// <summary>
	/// Counts the shots fired since the shield last dropped. DesactiveMagicShield resets it to 0,
	/// and ThrowMagic increments it before reading it.
	/// </summary>
	private int countMagicMissile = 0;
	
	/// <summary>
	/// Hides the shield, clears the AI's shield flag, starts a new volley count and makes
	/// ThrowMagic the next installed action. enemy must be set and must be a BrujoIAController
	/// here, because the cast on the next line has no guard.
	/// </summary>
	public void DesactiveMagicShield () {
		magicShield.SetActive(false);
		((BrujoIAController)enemy).SetMagicShield(false);
		// The count is reset before ThrowMagic is installed, so the first shot counts 1 and leaves
		// from magicParent_1.
		countMagicMissile = 0;
		setAction(ThrowMagic);
	}
	
	/// <summary>
	/// Shows the shield and, when an AI controller is attached, sets its shield flag. ActivateEnemy
	/// calls this on activation, and the third ThrowMagic of a volley installs it as the following
	/// action.
	/// </summary>
	public void ActivateMagicShield () {
		magicShield.SetActive(true);
		
		// Esto es solo para AI_tracking, no puede saltar la excepción
		if(enemy != null) {
			((BrujoIAController)enemy).SetMagicShield(true);
		}
	}
	
	
	/// <summary>
	/// Counts the shot, installs the shield as the next action once the count passes 2, and spawns
	/// the projectile a frame later. Trace from a reset count: call 1 gives count 1 and uses
	/// magicParent_1. Call 2 gives count 2 and uses magicParent_2. Call 3 gives count 3, installs
	/// ActivateMagicShield and uses magicParent_1.
	/// </summary>
	public virtual void ThrowMagic () {
		
		countMagicMissile++;
		// The test is greater than 2, so the shield is installed on the third call, and again on
		// any later call until DesactiveMagicShield resets the count.
		if(countMagicMissile > 2) {
			setAction(ActivateMagicShield);
		}
		
		// Unity cannot start a coroutine on an inactive GameObject, so an inactive enemy skips the
		// shot. The count above has still advanced in that case.
		if(this.gameObject.activeSelf) {
			StartCoroutine(CreateMagic());
		}
	}
	
	/// <summary>
	/// Returns the first pooled projectile that still exists and is inactive. Returns null when
	/// every entry is active or destroyed. Unity's overloaded == makes destroyed objects equal
	/// null, so they are skipped. The list must already exist, which Start guarantees; otherwise
	/// the foreach throws.
	/// </summary>
	protected GameObject GetMagicInstance () {
		
		foreach(GameObject go in magicInstances) {
			if(go != null && !go.activeSelf)
				return go;
		}
		return null;
	}
	
	/// <summary>
	/// Places a projectile at pos, reusing a pooled one when possible. A new clone gets its
	/// position from Instantiate, is given the damage and joins the shared pool. A reused one is
	/// reactivated and receives pos through SetDamage, because this method never moves its
	/// transform. Both paths use enemy.enemyDamageDistance as the damage.
	/// </summary>
	private GameObject InstantiateMagic (Vector3 pos) {
		
		GameObject _magic = GetMagicInstance();
		if(_magic == null) {
			_magic = Instantiate(magic, pos, Quaternion.identity) as GameObject;
			_magic.GetComponent<MagicThrowable>().SetDamage(enemy.enemyDamageDistance);
			// Only newly created projectiles are added, so the pool grows to the largest number of
			// shots active at once across all instances.
			magicInstances.Add(_magic);
		} else {
			_magic.SetActive(true);
			_magic.GetComponent<MagicThrowable>().SetDamage(enemy.enemyDamageDistance, pos);
		}
		
		return _magic;
	}
	
	/// <summary>
	/// Waits one frame, then chooses the spawn point from the count as it stands at that moment.
	/// </summary>
	private IEnumerator CreateMagic () {
		
		yield return null;
		// Only a count of exactly 2 uses magicParent_2. The value is read after the yield, so if
		// ThrowMagic runs twice in one frame, both shots see the later count.
		if(countMagicMissile != 2 )
			InstantiateMagic(magicParent_1.position);
		else
			InstantiateMagic(magicParent_2.position);
	}
	
	
	/// <summary>
	/// Disables the layout pass that Unity runs before OnGUI for this component.
	/// </summary>
	private void Awake()  {

		useGUILayout = false;
	}
	
	
	// Use this for initialization
	void Start () {
		
		// Looks up the scene object named PoolFX only when the base field is still unset. The call
		// throws if no object of that name exists.
		if(poolFX == null)
			poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
		
		// Only the first instance to start creates the shared pool; later instances reuse it.
		if(magicInstances == null) {
			magicInstances = new List<GameObject>();
		}
			
		// The clips live on the child named Model. Every clip name used below must exist there,
		// because indexing an Animation with an unknown name returns null and the following speed
		// assignment would throw.
		animationController = transform.FindChild("Model").animation;
		animationEventController = transform.FindChild("Model").GetComponent<AnimationEventController>();
		// The shield methods cast this component to BrujoIAController, so the component found here
		// must be of that type.
		enemy = GetComponent<EnemyIAController>();
		moveController = GetComponent<MoveEnemyController>();
		// Runs last because it needs animationEventController, which is assigned two lines above.
		initEventAnimation();
	}
	
	/// <summary>
	/// The shield is raised before the base activation runs.
	/// </summary>
	public override void ActivateEnemy () {
		
		ActivateMagicShield();
		base.ActivateEnemy();
	}
	
	/// <summary>
	/// Registers, with the event controller, the points in the barricade clip and the attack clip
	/// at which events fire: two points for the barricade clip and five for the attack clip.
	/// Nothing is registered when Model has no AnimationEventController.
	/// </summary>
	public override void initEventAnimation(){
	    if(animationEventController != null){
			
			AddAnimationEvent("Ataque_Barricada_Brujo", 0.25f); // se despliega el hechizo en la posición delantera
			AddAnimationEvent("Ataque_Barricada_Brujo", 0.825f); // se despliega el hechizo en la posición trasera
			
			AddAnimationEvent("Ataque_Brujo", 1f); // se lanza un 1er hechizo en una ráfaga normal
			AddAnimationEvent("Ataque_Brujo", 3.75f); // se lanza un 2do hechizo en una ráfaga normal
			
			AddAnimationEvent("Ataque_Brujo" ,4.55f); // se lanza un ataque infinity -> pos delantera
			AddAnimationEvent("Ataque_Brujo", 5.1f); // se lanza un ataque infinity -> pos trasera
			
			AddAnimationEvent("Ataque_Brujo" ,8f); // se lanza el escudo mágico
		}
	}
	
	/// <summary>
	/// Handles the one-shot states in the order dead, hit, critical hit, so death wins when more
	/// than one flag is set. Every branch changes previousState, and changeState reads that value
	/// to choose its next transition.
	/// </summary>
	public override void onceAnimation(){
		
		if(enemy.IsDead) {
			
			// Changing the previous state
			previousState = EnemyIAController.ENEMY_STATE.DEAD;
			
			// Changing the animacion
			string deadAnimation = string.Empty;
			if(typeOfDead == Damage.TYPE.NORMAL ||
				typeOfDead == Damage.TYPE.STUN ||
				typeOfDead == Damage.TYPE.POISON) {
				
				// The int overload of Random.Range excludes its upper bound, so deadNumber runs
				// from 1 to 8. Values 1 to 3, 4 to 6 and 7 to 8 fall into the three branches; for
				// example, 5 takes the middle one.
				int deadNumber = Random.Range(1,9);
				if(deadNumber <= 3) {
					deadAnimation = "Muerte_Brujo";
				} else if(deadNumber > 3 && deadNumber <= 6) {
					deadAnimation = "Muerte_Brujo";
				} else {
					deadAnimation = "Muerte_Brujo";
				}
				
			} else if(typeOfDead == Damage.TYPE.FIRE) {
				deadAnimation = "Fatality_Fire_Brujo";
				
				// The fire effect coroutine runs alongside the death clip, with 2.5 as its
				// argument.
				StartCoroutine(PlayEffectFire(2.5f));
			} else if(typeOfDead == Damage.TYPE.ELECTRIC) {
				deadAnimation = "Fatality_Electric_Brujo";
				
				StartCoroutine(PlayEffectElectric(2.5f));
			} else if(typeOfDead == Damage.TYPE.ICE) {
				// Ice plays its clip directly and moves the AI to FROZEN_DEAD instead of going
				// through launchAnimation. The check below skips ice, so no DESTROY callback is
				// scheduled for it.
				deadAnimation = "Fatality_Ice_Brujo";
				
				animationController[deadAnimation].speed = offsetFrozen;
				animationController.CrossFade(deadAnimation, 0.2f);
				currentAnimation = deadAnimation;
				enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.FROZEN_DEAD);
			} else if(typeOfDead == Damage.TYPE.EXPLOSIVE) {
				
				// deadAnimation stays empty for explosive deaths. Here only the small
				// skull-explosion effect is played at the enemy's position, with 2 as its last
				// argument.
				poolFX.Play(PoolFX.FX_TYPE.SKULL_EXPLODE_SMALL, transform.position, 2f);
			}
			
			// changing state
			if(typeOfDead != Damage.TYPE.ICE)
				StartCoroutine(launchAnimation(deadAnimation, () => {
					// Callback given to launchAnimation. It moves the enemy to DESTROY for every
					// death type except ice.
					enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.DESTROY);
				}, 0.2f));
		} else if(enemy.IsHitted) {
			
			// Affirmation for evaluate that the hit play only one time
			if(previousState != EnemyIAController.ENEMY_STATE.HIT) {
				// Coming out of these states, the AI's movement timer is reset before the hit clip
				// takes over.
				if(previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
					enemy.ResetTimeMoving();
				} else if(previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE || previousState == EnemyIAController.ENEMY_STATE.STUN || previousState == EnemyIAController.ENEMY_STATE.NONE) {
					enemy.ResetTimeMoving();
				} 
				
				// Changing the previous state
				previousState = EnemyIAController.ENEMY_STATE.HIT;
				
				// Changing the animation
				string hitAnimation = "Danio_Brujo";
				
				// hitFromTower is cleared after it is read, so only the first hit after it was set
				// uses the tower clip.
				if(hitFromTower) {
					hitAnimation = "Danio_Torre_Brujo";
					hitFromTower = false;
				}
				
				// Stays true until the hit callback has handed the AI a state again.
				waitingReturnAnimation = true;
				StartCoroutine(launchAnimation(hitAnimation, () => {
					// A freeze death that arrives during the hit must not be overwritten by the
					// state restored here.
					if(enemy.state != EnemyIAController.ENEMY_STATE.FROZEN_DEAD ) {
						enemy.ChangeStateTo(enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.STOP, EnemyIAController.ENEMY_STATE.STOP)); // change for MOVING OR WAIT_FRONT_ENEMY state
					}
					waitingReturnAnimation = false;
				}, 0.2f));
			}
			
		} else if(enemy.IsCriticalHitted) {
			
			// This branch has no previousState guard, so each call during a critical hit starts
			// the clip again. Only SPECIAL_MOVE resets the movement timer on the way in.
			if(previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				enemy.ResetTimeMoving();
			}
			
			// Changing the previous state
			previousState = EnemyIAController.ENEMY_STATE.HIT_CRITICAL;
			
			// Changing the animation
			string criticalHittedAnimation = "Danio_Critico_Brujo";
			
			waitingReturnAnimation = true;
			StartCoroutine(launchAnimation(criticalHittedAnimation, () => {
				// Unlike the normal hit callback, this one restores the last valid state without
				// checking for FROZEN_DEAD.
				enemy.ChangeStateTo(enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.STOP, EnemyIAController.ENEMY_STATE.STOP));// change for MOVING OR WAIT_FRONT_ENEMY state
				waitingReturnAnimation = false;
			}, 0.2f));
		} 
	}
	
	/// <summary>
	/// The outer branch is the state last animated; the inner branch is the AI's current state.
	/// Each matched pair cross-fades over 0.2 to a clip played at offsetFrozen, stores the clip
	/// name and records the new previousState. A pair with no branch changes nothing, so repeated
	/// calls do nothing until a listed state arrives.
	/// </summary>
	public override void changeState(){
		// NONE is the starting row. Its only exits are the two walking states and stun.
		if(previousState == EnemyIAController.ENEMY_STATE.NONE) {
			
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				
				animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
				currentAnimation = "Ciclo_Caminar_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
				currentAnimation = "Ciclo_Caminar_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN ) {
				animationController["Stun_Brujo"].speed = offsetFrozen;
				animationController.CrossFade("Stun_Brujo", 0.2f);
				currentAnimation = "Stun_Brujo";
				
				previousState = enemy.state;
			}
			
		} else if(previousState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
			
			// From waiting behind another enemy: the walk, stun and special-attack exits.
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
				currentAnimation = "Ciclo_Caminar_Brujo";
				
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {

				animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
				currentAnimation = "Ciclo_Caminar_Brujo";
				
				previousState = enemy.state;
				
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
				currentAnimation = "Ciclo_Caminar_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController["Stun_Brujo"].speed = offsetFrozen;
				animationController.CrossFade("Stun_Brujo", 0.2f);
				currentAnimation = "Stun_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				// Special attacks hand the AI the attack clip's length as timeSpecialMove.
				// AnimationState.length is the clip's own length and is not scaled by the speed
				// set here, so it is the same at any offsetFrozen.
				animationController["Ataque_Brujo"].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController["Ataque_Brujo"].length;
				// Installed before the cross-fade, so the first action of this attack drops the
				// shield and starts a new volley.
				setAction(DesactiveMagicShield);
				animationController.CrossFade("Ataque_Brujo", 0.2f);
				currentAnimation = "Ataque_Brujo";
				
				previousState = enemy.state;
			}
			
		} else if(previousState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
			
			// From walking in line, which leads to obstacles, waiting, attacks, cover and stun.
			if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				// Passes the current action back to setAction, so the shield and volley sequence
				// is left where it stands.
				setAction(action);
				animationController["Ataque_Barricada_Brujo"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Barricada_Brujo", 0.2f);
				currentAnimation = "Ataque_Barricada_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				
				// Only the recorded state changes; no clip is started, so whatever is playing
				// continues.
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				
				animationController["Iddle_Brujo"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Brujo", 0.2f);
				currentAnimation = "Iddle_Brujo";
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				animationController["Ataque_Brujo"].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController["Ataque_Brujo"].length;
				setAction(DesactiveMagicShield);
				animationController.CrossFade("Ataque_Brujo", 0.2f);
				currentAnimation = "Ataque_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				// Cover attacks use the attack clip and install the shield drop, but they do not
				// set timeSpecialMove.
				animationController["Ataque_Brujo"].speed = offsetFrozen;
				setAction(DesactiveMagicShield);
				animationController.CrossFade("Ataque_Brujo", 0.2f);
				currentAnimation = "Ataque_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				animationController["Ataque_Brujo"].speed = offsetFrozen;
				setAction(DesactiveMagicShield);
				animationController.CrossFade("Ataque_Brujo", 0.2f);
				currentAnimation = "Ataque_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController["Stun_Brujo"].speed = offsetFrozen;
				animationController.CrossFade("Stun_Brujo", 0.2f);
				currentAnimation = "Stun_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE) {
				animationController["Ataque_Brujo"].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController["Ataque_Brujo"].length;
				setAction(DesactiveMagicShield);
				animationController.CrossFade("Ataque_Brujo", 0.2f);
				currentAnimation = "Ataque_Brujo";
				
				previousState = enemy.state;
			}
			
		} else if(previousState == EnemyIAController.ENEMY_STATE.MOVING) {
			
			// From walking, the widest row: attacks, obstacles, both wall states, running,
			// waiting, cover and stun.
			if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				animationController["Ataque_Brujo"].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController["Ataque_Brujo"].length;
				setAction(DesactiveMagicShield);
				animationController.CrossFade("Ataque_Brujo", 0.2f);
				currentAnimation = "Ataque_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				setAction(action);
				animationController["Ataque_Barricada_Brujo"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Barricada_Brujo", 0.2f);
				currentAnimation = "Ataque_Barricada_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL) {
				// Both wall states use the idle clip when reached from walking.
				animationController["Iddle_Brujo"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Brujo", 0.2f);
				currentAnimation = "Iddle_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
				animationController["Iddle_Brujo"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Brujo", 0.2f);
				currentAnimation = "Iddle_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				
				// Running uses Ciclo_Correr_General_Small, which must also exist on Model.
				animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_General_Small", 0.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				
				animationController["Iddle_Brujo"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Brujo", 0.2f);
				currentAnimation = "Iddle_Brujo";
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				animationController["Ataque_Brujo"].speed = offsetFrozen;
				setAction(DesactiveMagicShield);
				animationController.CrossFade("Ataque_Brujo", 0.2f);
				currentAnimation = "Ataque_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				animationController["Ataque_Brujo"].speed = offsetFrozen;
				setAction(DesactiveMagicShield);
				animationController.CrossFade("Ataque_Brujo", 0.2f);
				currentAnimation = "Ataque_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController["Stun_Brujo"].speed = offsetFrozen;
				animationController.CrossFade("Stun_Brujo", 0.2f);
				currentAnimation = "Stun_Brujo";
				
				previousState = enemy.state;
			} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				// As in the opposite transition in the row above, only the recorded state changes.
				previousState = enemy.state;
			}
			
		} else if(previousState == EnemyIAController.ENEMY_STATE.RUN) {
				
				// From running, both an obstacle and a mini wall play the barricade attack and
				// pass the current action on.
				if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
					setAction(action);
					animationController["Ataque_Barricada_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ataque_Barricada_Brujo", 0.2f);
					currentAnimation = "Ataque_Barricada_Brujo";
					// The state is written as a constant rather than read from enemy.state; here
					// the two are the same.
					previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL) {
					setAction(action);
					animationController["Ataque_Barricada_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ataque_Barricada_Brujo", 0.2f);
					currentAnimation = "Ataque_Barricada_Brujo";
					// A mini wall is recorded as DESTROY_OBSTACLE. Leaving it is therefore read
					// from the obstacle row, because there is no IN_MINI_WALL row.
					previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				}  else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
					// This uses the Animation on the Model child, like the other branches.
					animationController["Ataque_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ataque_Brujo", 0.2f);
					currentAnimation = "Ataque_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
					// Walking again after a run fades back to the walk cycle.
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				}
				
			} else if(previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				
				// Leaving the special move, timeSpecialMove is set again from the attack clip's
				// length while the walk clip fades in.
				if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					enemy.timeSpecialMove = animationController["Ataque_Brujo"].length;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
					animationController["Stun_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Stun_Brujo", 0.2f);
					currentAnimation = "Stun_Brujo";
					
					previousState = enemy.state;	
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
					// From the special move straight into an obstacle, the current action is
					// passed on as in the other obstacle branches.
					setAction(action);
					animationController["Ataque_Barricada_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ataque_Barricada_Brujo", 0.2f);
					currentAnimation = "Ataque_Barricada_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
					
					animationController["Iddle_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Iddle_Brujo", 0.2f);
					currentAnimation = "Iddle_Brujo";
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				}
			} else if(previousState == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				
				// Leaving the barricade attack: walking, walking in line, running or stun.
				if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
					
					animationController["Ciclo_Correr_General_Small"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Correr_General_Small", 0.2f);
					currentAnimation = "Ciclo_Correr_General_Small";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
					animationController["Stun_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Stun_Brujo", 0.2f);
					currentAnimation = "Stun_Brujo";
					
					previousState = enemy.state;
				}
				
			} else if(previousState == EnemyIAController.ENEMY_STATE.HIT) {
				
				// After a normal hit, the callback in onceAnimation may restore almost any state,
				// so this row lists most of them.
				if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
					animationController["Ataque_Brujo"].speed = offsetFrozen;
					enemy.timeSpecialMove = animationController["Ataque_Brujo"].length;
					setAction(DesactiveMagicShield);
					animationController.CrossFade("Ataque_Brujo", 0.2f);
					currentAnimation = "Ataque_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
					setAction(action);
					animationController["Ataque_Barricada_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ataque_Barricada_Brujo", 0.2f);
					currentAnimation = "Ataque_Barricada_Brujo";
					// Written as a constant, which equals enemy.state in this branch.
					previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
					animationController["Ataque_Brujo"].speed = offsetFrozen;
					setAction(DesactiveMagicShield);
					animationController.CrossFade("Ataque_Brujo", 0.2f);
					currentAnimation = "Ataque_Brujo";
					
					previousState = enemy.state;	
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
					
					// Static cover idle uses the general idle clip.
					animationController["Iddle_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Iddle_Brujo", 0.2f);
					currentAnimation = "Iddle_Brujo";
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE) {
					animationController["Ataque_Brujo"].speed = offsetFrozen;
					enemy.timeSpecialMove = animationController["Ataque_Brujo"].length;
					setAction(DesactiveMagicShield);
					animationController.CrossFade("Ataque_Brujo", 0.2f);
					currentAnimation = "Ataque_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_IDDLE) {
					
					animationController["Iddle_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Iddle_Brujo", 0.2f);
					currentAnimation = "Iddle_Brujo";
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
					animationController["Stun_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Stun_Brujo", 0.2f);
					currentAnimation = "Stun_Brujo";
					
					previousState = enemy.state;	
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
					
					animationController["Iddle_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Iddle_Brujo", 0.2f);
					currentAnimation = "Iddle_Brujo";
					previousState = enemy.state;
				}
				
			} else if(previousState == EnemyIAController.ENEMY_STATE.HIT_CRITICAL) {
				
				// Mirrors the HIT row, with the same ten exits and the same clips and actions.
				if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
					animationController["Ataque_Brujo"].speed = offsetFrozen;
					enemy.timeSpecialMove = animationController["Ataque_Brujo"].length;
					setAction(DesactiveMagicShield);
					animationController.CrossFade("Ataque_Brujo", 0.2f);
					currentAnimation = "Ataque_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
					setAction(action);
					animationController["Ataque_Barricada_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ataque_Barricada_Brujo", 0.2f);
					currentAnimation = "Ataque_Barricada_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
					animationController["Ataque_Brujo"].speed = offsetFrozen;
					setAction(DesactiveMagicShield);
					animationController.CrossFade("Ataque_Brujo", 0.2f);
					currentAnimation = "Ataque_Brujo";
					
					previousState = enemy.state;	
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
					
					animationController["Iddle_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Iddle_Brujo", 0.2f);
					currentAnimation = "Iddle_Brujo";
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE) {
					animationController["Ataque_Brujo"].speed = offsetFrozen;
					enemy.timeSpecialMove = animationController["Ataque_Brujo"].length;
					setAction(DesactiveMagicShield);
					animationController.CrossFade("Ataque_Brujo", 0.2f);
					currentAnimation = "Ataque_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_IDDLE) {
					
					animationController["Iddle_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Iddle_Brujo", 0.2f);
					currentAnimation = "Iddle_Brujo";
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
					animationController["Stun_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Stun_Brujo", 0.2f);
					currentAnimation = "Stun_Brujo";
					
					previousState = enemy.state;	
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
					
					animationController["Iddle_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Iddle_Brujo", 0.2f);
					currentAnimation = "Iddle_Brujo";
					previousState = enemy.state;
				}
				
			} else if(previousState == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
				
				// From an enemy wall, only walking, walking in line and stun lead out.
				if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
					animationController["Stun_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Stun_Brujo", 0.2f);
					currentAnimation = "Stun_Brujo";
					
					previousState = enemy.state;
				}
				
			} else if(previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				
				// A cover move has the same three exits as an enemy wall.
				if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
					animationController["Stun_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Stun_Brujo", 0.2f);
					currentAnimation = "Stun_Brujo";
					
					previousState = enemy.state;
				}
				
			} else if(previousState == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				
				// The static cover loop. The attack and idle states alternate through this row and
				// the next, and walking or stun lead out.
				if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
					
					animationController["Iddle_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Iddle_Brujo", 0.2f);
					currentAnimation = "Iddle_Brujo";
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
					animationController["Stun_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Stun_Brujo", 0.2f);
					currentAnimation = "Stun_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				}
				
			} else if(previousState == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
				
				// Returning to static cover attack plays the attack clip and installs the shield
				// drop again, starting a new volley.
				if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
					animationController["Ataque_Brujo"].speed = offsetFrozen;
					setAction(DesactiveMagicShield);
					animationController.CrossFade("Ataque_Brujo", 0.2f);
					currentAnimation = "Ataque_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
					animationController["Stun_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Stun_Brujo", 0.2f);
					currentAnimation = "Stun_Brujo";
					
					previousState = enemy.state;
				}
			} else if(previousState == EnemyIAController.ENEMY_STATE.STUN ) {
				// After stun the enemy can return to any of these states, so this row is nearly as
				// wide as the HIT row.
				if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
					animationController["Iddle_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Iddle_Brujo", 0.2f);
					currentAnimation = "Iddle_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING ) {
					animationController["Ciclo_Caminar_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ciclo_Caminar_Brujo", 0.2f);
					currentAnimation = "Ciclo_Caminar_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
					animationController["Ataque_Brujo"].speed = offsetFrozen;
					enemy.timeSpecialMove = animationController["Ataque_Brujo"].length;
					setAction(DesactiveMagicShield);
					animationController.CrossFade("Ataque_Brujo", 0.2f);
					currentAnimation = "Ataque_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
					// An obstacle reached after stun plays the barricade clip but passes no
					// action, so the action already installed is kept.
					animationController["Ataque_Barricada_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ataque_Barricada_Brujo", 0.2f);
					currentAnimation = "Ataque_Barricada_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
					// An enemy wall reached after stun uses the attack clip and installs no
					// action.
					animationController["Ataque_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Ataque_Brujo", 0.2f);
					currentAnimation = "Ataque_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
					animationController["Ataque_Brujo"].speed = offsetFrozen;
					setAction(DesactiveMagicShield);
					animationController.CrossFade("Ataque_Brujo", 0.2f);
					currentAnimation = "Ataque_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
					animationController["Iddle_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Iddle_Brujo", 0.2f);
					currentAnimation = "Iddle_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
					animationController["Ataque_Brujo"].speed = offsetFrozen;
					setAction(DesactiveMagicShield);
					animationController.CrossFade("Ataque_Brujo", 0.2f);
					currentAnimation = "Ataque_Brujo";
					
					previousState = enemy.state;
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_IDDLE) {
					// Infinity idle after stun uses the idle clip. Its attack branch below sets
					// timeSpecialMove and drops the shield.
					animationController["Iddle_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Iddle_Brujo", 0.2f);
					currentAnimation = "Iddle_Brujo";
					
					previousState = enemy.state;	
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE) {
					animationController["Ataque_Brujo"].speed = offsetFrozen;
					enemy.timeSpecialMove = animationController["Ataque_Brujo"].length;
					setAction(DesactiveMagicShield);
					animationController.CrossFade("Ataque_Brujo", 0.2f);
					currentAnimation = "Ataque_Brujo";
					
					previousState = enemy.state;
				}
			} else if(previousState == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE) {
				// The infinity loop. INFINITY_SPECIAL_MOVE and INFINITY_IDDLE alternate through
				// this row and the next, and stun is the only other exit from either.
				if(enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_IDDLE) {
					animationController["Iddle_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Iddle_Brujo", 0.2f);
					currentAnimation = "Iddle_Brujo";
					
					previousState = enemy.state;	
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
					animationController["Stun_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Stun_Brujo", 0.2f);
					currentAnimation = "Stun_Brujo";
					
					previousState = enemy.state;
				}
			} else if(previousState == EnemyIAController.ENEMY_STATE.INFINITY_IDDLE) {
				// Each return to the infinity attack sets timeSpecialMove from the clip length
				// again and installs the shield drop for a new volley.
				if(enemy.state == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE) {
					animationController["Ataque_Brujo"].speed = offsetFrozen;
					enemy.timeSpecialMove = animationController["Ataque_Brujo"].length;
					setAction(DesactiveMagicShield);
					animationController.CrossFade("Ataque_Brujo", 0.2f);
					currentAnimation = "Ataque_Brujo";
					
					previousState = enemy.state;	
				} else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
					animationController["Stun_Brujo"].speed = offsetFrozen;
					animationController.CrossFade("Stun_Brujo", 0.2f);
					currentAnimation = "Stun_Brujo";
					
					previousState = enemy.state;
				}
			}
		
	}
	
}
