/*
 * Drives the animations of an enemy that carries a trident it can throw, and adds that throw to
 * the inherited enemy animation controller. changeState picks a clip from the pair of the last
 * recorded state (previousState) and the enemy's current state, sets its speed to offsetFrozen,
 * cross-fades to it over 0.2 seconds, and records both currentAnimation and previousState. The
 * hasTrident flag chooses between armed and unarmed walk and attack clips, and it decides whether
 * a throw does anything. Throw clips hand ThrowTrident to the inherited setAction. ThrowTrident
 * waits one frame, reuses an inactive trident from a static pool or instantiates a new one, hides
 * the held model and clears hasTrident. ActivateEnemy shows the held model again and sets the flag
 * back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationGladiadorMedianoController : AnimationLegionarioRomanoController
{

	/// <summary>
	/// Prefab that is cloned only when GetTridentInstance finds no inactive pooled trident to
	/// reuse.
	/// </summary>
	public GameObject trident;

	/// <summary>
	/// Spawn point for thrown tridents. Its first child is the trident model held in the hand,
	/// which is hidden on a throw and shown again by ActivateEnemy.
	/// </summary>
	public Transform tridentParent;

	/// <summary>
	/// True at spawn and after ActivateEnemy, false after a throw. It gates CreateTrident, so only
	/// one trident leaves per activation, and it selects the armed or unarmed clip variants in
	/// changeState.
	/// </summary>
	private bool hasTrident = true;
	/// <summary>
	/// Static, so every instance of this class and of any subclass shares one pool. It stays null
	/// until the first Start creates it, and GetTridentInstance and CreateTrident both need it to
	/// exist.
	/// </summary>
	protected static List<GameObject> tridentInstances = null;


	/// <summary>
	/// Public entry for a throw. Every SPECIAL_MOVE branch and several cover and wall branches of
	/// changeState pass it to setAction. The spawn itself runs in a coroutine on this component.
	/// </summary>
	public virtual void ThrowTrident ()
	{
		StartCoroutine (CreateTrident ());
	}

	/// <summary>
	/// Spawns or recycles one trident and marks the enemy as unarmed. A new instance joins the
	/// shared pool, and a reused one is simply reactivated.
	/// </summary>
	private IEnumerator CreateTrident ()
	{
		// Yields once, so the spawn happens on the next frame and not inside the call that started
		// the coroutine.
		yield return null;

		// When the trident is already gone, nothing happens, so repeated calls do nothing until
		// ActivateEnemy sets the flag again.
		if (hasTrident) {
			// Prefers an inactive pooled trident, so tridents that were thrown and then
			// deactivated get reused before new objects are created.
			GameObject instantTrident = GetTridentInstance ();

			if (instantTrident == null) {
				// A fresh clone is placed at the spawn point with no rotation. It is given only
				// the enemy's ranged damage, because Instantiate has already positioned it.
				instantTrident = (GameObject)Instantiate (trident, tridentParent.position, Quaternion.identity);
				instantTrident.GetComponent<ThrowableObject>().SetDamage(enemy.enemyDamageDistance);

				//Add to List
				tridentInstances.Add (instantTrident);

			} else {
				instantTrident.SetActive(true);
				// A reused instance keeps wherever it was last left, so the spawn position is
				// passed to SetDamage along with the damage, after the object is activated.
				instantTrident.GetComponent<ThrowableObject>().SetDamage(enemy.enemyDamageDistance, tridentParent.position);
			}
				
			// Hides the held model so the enemy looks empty-handed once the thrown copy exists.
			tridentParent.GetChild (0).gameObject.SetActive (false);
			// Clearing the flag makes later changeState calls pick the "Sin" clips, blocks further
			// throws, and leaves the throw clip unchosen in the armed-only branches.
			hasTrident = false;
		}
	}

	/// <summary>
	/// Linear scan of the shared pool that returns the first entry that still exists and is
	/// inactive. Entries whose objects have been destroyed compare equal to null in Unity; they are
	/// skipped but stay in the list. It returns null when the list is empty or every entry is
	/// active, and the caller then instantiates a new trident.
	/// </summary>
	protected GameObject GetTridentInstance ()
	{
		foreach (GameObject tr in tridentInstances) {

			if (tr != null) {
				if (!tr.activeSelf) {
					return tr;
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// Turning off useGUILayout skips Unity's OnGUI layout pass for this component.
	/// </summary>
	void Awake ()
	{
		useGUILayout = false;
	}

	void Start ()
	{
		// poolFX is a static field on the base type, so only the first enemy to start looks up the
		// object named "PoolFX". Every later enemy reuses that reference.
		if (AnimationEnemyController.poolFX == null) {
			AnimationEnemyController.poolFX = GameObject.Find ("PoolFX").GetComponent<PoolFX>();
		}

		// The shared pool is created lazily by whichever instance starts first. A throw before any
		// Start has run would find the list still null.
		if (tridentInstances == null) {
			tridentInstances = new List<GameObject> ();
		}

		// The legacy Animation component and the event controller both come from a child named
		// "Model". The enemy AI and movement components are taken from this object itself.
		animationController = transform.FindChild ("Model").animation;
		animationEventController = 
			transform.FindChild ("Model").GetComponent<AnimationEventController> ();
		enemy = GetComponent<EnemyIAController> ();
		moveController = GetComponent<MoveEnemyController> ();

		// Called last, because initEventAnimation checks animationEventController, which is
		// assigned just above.
		initEventAnimation ();
	}

	/// <summary>
	/// Re-arms the enemy before the base activation runs: it shows the held model and sets
	/// hasTrident, so the next changeState picks armed clips and the next throw can spawn.
	/// </summary>
	public override void ActivateEnemy(){
		tridentParent.GetChild (0).gameObject.SetActive (true);
		hasTrident = true;

		base.ActivateEnemy ();
	}

	/// <summary>
	/// Registers timed events, in seconds into each clip, through the inherited AddAnimationEvent.
	/// The armed attack gets three, the unarmed attack two and the throw clip one at 3.9 seconds.
	/// When the event controller was not found, nothing is registered.
	/// </summary>
	public override void initEventAnimation ()
	{
		if (animationEventController != null) {
			AddAnimationEvent ("Ataque_Tridente_Gladiador_Mediano", 0.625f);
			AddAnimationEvent ("Ataque_Tridente_Gladiador_Mediano", 1.25f);
			AddAnimationEvent ("Ataque_Tridente_Gladiador_Mediano", 1.825f);

			AddAnimationEvent ("Ataque_Sin_Tridente_Gladiador_Mediano", 0.625f);
			AddAnimationEvent ("Ataque_Sin_Tridente_Gladiador_Mediano", 1.25f);

			AddAnimationEvent ("Ataque_Lanzada_Gladiador_Mediano", 3.9f);
		}
	}

	/// <summary>
	/// State-transition table. The outer chain matches previousState, and the inner chain matches
	/// enemy.state. A pair with no matching branch, or an empty branch, changes neither the clip
	/// nor previousState, so the same pair is tested again on the next call. Some pairs only record
	/// the new state and leave the current clip playing. For example, with previousState MOVING and
	/// state RUN, the run clip is cross-faded and previousState becomes RUN.
	/// </summary>
	public override void changeState ()
	{
		// From idle, the three movement states all use the walk cycle, armed or unarmed depending
		// on hasTrident; stun uses the stun clip.
		if (previousState == EnemyIAController.ENEMY_STATE.IDDLE) {

			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {

				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";

				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}

				// The speed is set on the clip's state before cross-fading, so the fade-in already
				// plays at the offsetFrozen rate.
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {

				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";

				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}

				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;

			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {

				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Danio_Stun_SIN_ESCUDO_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Danio_Stun_SIN_ESCUDO_Mediano", 0.2f);
				currentAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				previousState = enemy.state;
			}
			

			
		} else if (previousState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
			
			  // From waiting behind another enemy, every movement state walks again, and stun and
			  // the special move are handled as in the other branches.
			  if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING 
					|| enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {

				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";

				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}

				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
	
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Danio_Stun_SIN_ESCUDO_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Danio_Stun_SIN_ESCUDO_Mediano", 0.2f);
				currentAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				previousState = enemy.state;
						
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
						
				// Special-move clip choice. The default is idle. An armed enemy always plays the
				// throw. An unarmed enemy plays the special clip when rnd is below
				// percSpecialAnimation. Random.Range with ints excludes its maximum, so rnd falls
				// in 0 to 98. With percSpecialAnimation at 30, rnd values 0 to 29 pick the special
				// clip, which is 30 of the 99 possible values.
				string finalAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				int rnd = Random.Range (0, 99);
						
				if (hasTrident) {
					finalAnimation = "Ataque_Lanzada_Gladiador_Mediano";
				} else if (rnd < percSpecialAnimation) {
					finalAnimation = "Especial_General_Mediano";
				} 
						


				animationController [finalAnimation].speed = offsetFrozen;
				// The AI is told how long the special move lasts by reading the chosen clip's
				// length from its animation state.
				enemy.timeSpecialMove = animationController [finalAnimation].length;
						
				// ThrowTrident is registered even when the enemy is unarmed. In that case
				// CreateTrident finds hasTrident false and spawns nothing.
				setAction (ThrowTrident);
						
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
						
			} 
			
			
		} else if (previousState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
			
			// Attacking an obstacle while in line uses the armed or unarmed attack clip, whose
			// timed events were registered in initEventAnimation.
			if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {

				string finalAnimation = "Ataque_Tridente_Gladiador_Mediano";

				if (!hasTrident) {
					finalAnimation = "Ataque_Sin_Tridente_Gladiador_Mediano";
				}

				// Passes the inherited action back into setAction, so the obstacle attack uses the
				// base class's action and not the throw.
				setAction (action);

				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				
				// Switching to plain movement only records the state, and the walk cycle already
				// playing continues.
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				
				// Stopping behind another enemy switches to the idle clip.
				animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
				currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				
				string finalAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				int rnd = Random.Range (0, 99);
				
				if (hasTrident) {
					finalAnimation = "Ataque_Lanzada_Gladiador_Mediano";
				} else if (rnd < percSpecialAnimation) {
					finalAnimation = "Especial_General_Mediano";
				} 
				
				animationController [finalAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController [finalAnimation].length;
				
				setAction (ThrowTrident);
				
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				
				// Cover states reached from the in-line state only record the new state, and no
				// clip changes.
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Danio_Stun_SIN_ESCUDO_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Danio_Stun_SIN_ESCUDO_Mediano", 0.2f);
				currentAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				
				string finalAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				int rnd = Random.Range (0, 99);
				
				if (hasTrident) {
					finalAnimation = "Ataque_Lanzada_Gladiador_Mediano";
				} else if (rnd < percSpecialAnimation) {
					finalAnimation = "Especial_General_Mediano";
				} 
				
				animationController [finalAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController [finalAnimation].length;
				
				setAction (ThrowTrident);
				
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
				
			}
			
			
		} else if (previousState == EnemyIAController.ENEMY_STATE.MOVING) {
			
			// From free movement, the special move uses the same armed/unarmed/random choice as
			// the other branches.
			if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				
				string finalAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				int rnd = Random.Range (0, 99);
				
				if (hasTrident) {
					finalAnimation = "Ataque_Lanzada_Gladiador_Mediano";
				} else if (rnd < percSpecialAnimation) {
					finalAnimation = "Especial_General_Mediano";
				} 
				
				animationController [finalAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController [finalAnimation].length;
				
				setAction (ThrowTrident);
				
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {

				string finalAnimation = "Ataque_Tridente_Gladiador_Mediano";

				if (!hasTrident) {
					finalAnimation = "Ataque_Sin_Tridente_Gladiador_Mediano";
				}

				setAction (action);

				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;

			} else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL) {

				// The mini wall and the enemy wall both use the same cover clip.
				animationController ["Cobertura_medieval"].speed = offsetFrozen;
				animationController.CrossFade ("Cobertura_medieval", 0.2f);
				currentAnimation = "Cobertura_medieval";
				previousState = enemy.state;

			} else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {

				animationController ["Cobertura_medieval"].speed = offsetFrozen;
				animationController.CrossFade ("Cobertura_medieval", 0.2f);
				currentAnimation = "Cobertura_medieval";
				previousState = enemy.state;

			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {

				// Running uses the shared general run cycle, which does not depend on hasTrident.
				animationController ["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Correr_General_Small", 0.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = enemy.state;

			} else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				
				animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
				currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				
				// Entering either cover move from free movement always plays the throw clip and
				// registers ThrowTrident, whether or not the enemy is armed. An unarmed enemy
				// plays the clip but spawns nothing.
				animationController ["Ataque_Lanzada_Gladiador_Mediano"].speed = offsetFrozen;
				setAction (ThrowTrident);
				animationController.CrossFade ("Ataque_Lanzada_Gladiador_Mediano", 0.2f);
				currentAnimation = "Ataque_Lanzada_Gladiador_Mediano";
				
				
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				
				animationController ["Ataque_Lanzada_Gladiador_Mediano"].speed = offsetFrozen;
				setAction (ThrowTrident);
				animationController.CrossFade ("Ataque_Lanzada_Gladiador_Mediano", 0.2f);
				currentAnimation = "Ataque_Lanzada_Gladiador_Mediano";

				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Danio_Stun_SIN_ESCUDO_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Danio_Stun_SIN_ESCUDO_Mediano", 0.2f);
				currentAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				
				previousState = enemy.state;
				
			}
			
			
		} else if (previousState == EnemyIAController.ENEMY_STATE.RUN) {

			// From running, both obstacle attacks and mini-wall contact record DESTROY_OBSTACLE as
			// the previous state, not the actual state. The next call therefore uses the
			// DESTROY_OBSTACLE transitions.
			if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {

				string finalAnimation = "Ataque_Tridente_Gladiador_Mediano";

				if (!hasTrident) {
					finalAnimation = "Ataque_Sin_Tridente_Gladiador_Mediano";
				}

				setAction (action);
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;

			} else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL) {

				string finalAnimation = "Ataque_Tridente_Gladiador_Mediano";

				if (!hasTrident) {
					finalAnimation = "Ataque_Sin_Tridente_Gladiador_Mediano";
				}

				setAction (action);
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;

			} else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {

				// At an enemy wall, an armed enemy throws and an unarmed one idles. Either way the
				// new state is recorded.
				if (hasTrident) {
					animationController ["Ataque_Lanzada_Gladiador_Mediano"].speed = offsetFrozen;
					setAction (ThrowTrident);
					animationController.CrossFade ("Ataque_Lanzada_Gladiador_Mediano", 0.2f);
					currentAnimation = "Ataque_Lanzada_Gladiador_Mediano";
				} else {
					animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
					animationController.CrossFade ("Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
					currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				}
				
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				// Dropping from a run to a walk switches to the walk cycle that matches
				// hasTrident.
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
			}

		} else if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {

			// After a special move, which may have thrown the trident, the walk branches read
			// hasTrident again, so an enemy that threw now walks with the unarmed cycle.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {

			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Danio_Stun_SIN_ESCUDO_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Danio_Stun_SIN_ESCUDO_Mediano", 0.2f);
				currentAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				// Unlike the branch above it, this one records DESTROY_OBSTACLE directly, because
				// it is the state being entered.
				string finalAnimation = "Ataque_Tridente_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ataque_Sin_Tridente_Gladiador_Mediano";
				}
				setAction (action);
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
				currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
			}
			
		} else if (previousState == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
			// After an obstacle attack, movement resumes with the matching walk cycle. RUN is left
			// unhandled here, so previousState stays DESTROY_OBSTACLE until another state arrives.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
          } else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				
          } else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				// Stun always uses the unarmed-shield stun clip, whatever hasTrident is.
				animationController ["Danio_Stun_SIN_ESCUDO_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Danio_Stun_SIN_ESCUDO_Mediano", 0.2f);
				currentAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				previousState = enemy.state;
				
			}
			
		} else if (previousState == EnemyIAController.ENEMY_STATE.HIT) {
			
			// After a hit, RUN has an empty branch, so the hit state stays recorded until one of
			// the other listed states arrives.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				string finalAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				int rnd = Random.Range (0, 99);
				if (hasTrident) {
					finalAnimation = "Ataque_Lanzada_Gladiador_Mediano";
				} else if (rnd < percSpecialAnimation) {
					finalAnimation = "Especial_General_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController [finalAnimation].length;
				setAction (ThrowTrident);
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				string finalAnimation = "Ataque_Tridente_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ataque_Sin_Tridente_Gladiador_Mediano";
				}
				setAction (action);

				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				
				// The static cover move throws once while armed. After the throw hasTrident is
				// false, so later entries into this state from a hit idle instead.
				if (hasTrident) {
					animationController ["Ataque_Lanzada_Gladiador_Mediano"].speed = offsetFrozen;
					setAction (ThrowTrident);
					animationController.CrossFade ("Ataque_Lanzada_Gladiador_Mediano", 0.2f);
					currentAnimation = "Ataque_Lanzada_Gladiador_Mediano";
				} else {
					animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
					animationController.CrossFade ("Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
					currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				}
				
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Danio_Stun_SIN_ESCUDO_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Danio_Stun_SIN_ESCUDO_Mediano", 0.2f);
				currentAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
				currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				previousState = enemy.state;
				
			} 
			
			
		} else if (previousState == EnemyIAController.ENEMY_STATE.HIT_CRITICAL) {
			
			// After a critical hit, RUN does play the run clip, unlike the plain hit branch, where
			// RUN changes nothing.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				animationController ["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Correr_General_Small", 0.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				
				string finalAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				int rnd = Random.Range (0, 99);
				
				if (hasTrident) {
					finalAnimation = "Ataque_Lanzada_Gladiador_Mediano";
				} else if (rnd < percSpecialAnimation) {
					finalAnimation = "Especial_General_Mediano";
				} 
				
				
				animationController [finalAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController [finalAnimation].length;
				
				setAction (ThrowTrident);
				
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {

				string finalAnimation = "Ataque_Tridente_Gladiador_Mediano";

				if (!hasTrident) {
					finalAnimation = "Ataque_Sin_Tridente_Gladiador_Mediano";
				}

				setAction (action);

				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;

			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				
				if (hasTrident) {
					animationController ["Ataque_Lanzada_Gladiador_Mediano"].speed = offsetFrozen;
					setAction (ThrowTrident);
					animationController.CrossFade ("Ataque_Lanzada_Gladiador_Mediano", 0.2f);
					currentAnimation = "Ataque_Lanzada_Gladiador_Mediano";
				} else {
					animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
					animationController.CrossFade ("Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
					currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				}
				
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Danio_Stun_SIN_ESCUDO_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Danio_Stun_SIN_ESCUDO_Mediano", 0.2f);
				currentAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
				currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				previousState = enemy.state;
				
			}
			
		} else if (previousState == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
			
			// Leaving an enemy wall restores a walk cycle. RUN is left unhandled, so the wall
			// state stays recorded until the enemy walks, lines up or is stunned.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Danio_Stun_SIN_ESCUDO_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Danio_Stun_SIN_ESCUDO_Mediano", 0.2f);
				currentAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				previousState = enemy.state;
			}
			
			
		} else if (previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
			
			// Leaving a moving cover handles walking, running, walking in line and stun. Any other
			// state is ignored until one of these arrives.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				animationController ["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Correr_General_Small", 0.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Danio_Stun_SIN_ESCUDO_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Danio_Stun_SIN_ESCUDO_Mediano", 0.2f);
				currentAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				previousState = enemy.state;
			} 
			
		} else if (previousState == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
			
			// Settling into static cover after a static cover move shows the idle clip.
			if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
				animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
				currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Danio_Stun_SIN_ESCUDO_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Danio_Stun_SIN_ESCUDO_Mediano", 0.2f);
				currentAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
			}
			
		} else if (previousState == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
			
			// Alternating between the static cover states gives the throw once per activation. The
			// first COVER_STATIC_MOVE throws while armed, and later ones find hasTrident false and
			// idle.
			if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				if (hasTrident) {
					animationController ["Ataque_Lanzada_Gladiador_Mediano"].speed = offsetFrozen;
					setAction (ThrowTrident);
					animationController.CrossFade ("Ataque_Lanzada_Gladiador_Mediano", 0.2f);
					currentAnimation = "Ataque_Lanzada_Gladiador_Mediano";
				} else {
					animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
					animationController.CrossFade ("Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
					currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				}
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Danio_Stun_SIN_ESCUDO_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Danio_Stun_SIN_ESCUDO_Mediano", 0.2f);
				currentAnimation = "Danio_Stun_SIN_ESCUDO_Mediano";
				previousState = enemy.state;
			}
			
		} else if (previousState == EnemyIAController.ENEMY_STATE.STUN) {
			
			// Recovery from stun covers movement, waiting, the special move, obstacle attacks, the
			// enemy wall and both kinds of cover.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
				currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				string finalAnimation = "Ciclo_Caminar_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ciclo_Caminar_Sin_Armas_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				string finalAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				int rnd = Random.Range (0, 99);
				if (hasTrident) {
					finalAnimation = "Ataque_Lanzada_Gladiador_Mediano";
				} else if (rnd < percSpecialAnimation) {
					finalAnimation = "Especial_General_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController [finalAnimation].length;
				setAction (ThrowTrident);
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
				
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				// This branch records enemy.state itself and does not call setAction before
				// cross-fading.
				string finalAnimation = "Ataque_Tridente_Gladiador_Mediano";
				if (!hasTrident) {
					finalAnimation = "Ataque_Sin_Tridente_Gladiador_Mediano";
				}
				animationController [finalAnimation].speed = offsetFrozen;
				animationController.CrossFade (finalAnimation, 0.2f);
				currentAnimation = finalAnimation;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
				// At an enemy wall or in moving cover after a stun, an armed enemy throws and an
				// unarmed one idles. The new state is recorded either way.
				if (hasTrident) {
					animationController ["Ataque_Lanzada_Gladiador_Mediano"].speed = offsetFrozen;
					setAction (ThrowTrident);
					animationController.CrossFade ("Ataque_Lanzada_Gladiador_Mediano", 0.2f);
					currentAnimation = "Ataque_Lanzada_Gladiador_Mediano";
				} else {
					animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
					animationController.CrossFade ("Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
					currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				}
				previousState = enemy.state;

			} else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				if (hasTrident) {
					animationController ["Ataque_Lanzada_Gladiador_Mediano"].speed = offsetFrozen;
					setAction (ThrowTrident);
					animationController.CrossFade ("Ataque_Lanzada_Gladiador_Mediano", 0.2f);
					currentAnimation = "Ataque_Lanzada_Gladiador_Mediano";
				} else {
					animationController ["Iddle_SIN_ESCUDO_General_Mediano"].speed = offsetFrozen;
					animationController.CrossFade ("Iddle_SIN_ESCUDO_General_Mediano", 0.2f);
					currentAnimation = "Iddle_SIN_ESCUDO_General_Mediano";
				}
				previousState = enemy.state;

			} else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
				// The two static cover states only record the new state, so the stun clip keeps
				// playing until a later transition replaces it.
				previousState = enemy.state;
            } else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
				previousState = enemy.state;
             }
	
		}
	}
}
