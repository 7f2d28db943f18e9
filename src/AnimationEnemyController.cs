/*
 * Drives an enemy model's Animation component from the state held by a sibling EnemyIAController.
 * Each frame, Update compares enemy.state with previousState, the state last handled. Death, hit
 * and critical-hit states go to onceAnimation, which plays a one-shot clip through the
 * launchAnimation coroutine and then changes the enemy's state from its callback. Every other
 * change goes to changeState, a table keyed on the old and new states that cross-fades a looping
 * clip. Callers set the shield, tower and death-type flags and the frozen speed before the state
 * change they affect.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationEnemyController : MonoBehaviour
{

	/// <summary>
	/// Records one animation event already attached to a clip, so later instances can tell it is
	/// there. The attribute lets Unity serialize and show it in the inspector.
	/// </summary>
	[System.Serializable]
	public class EventInfo
	{
		public string nameAnimation;
		public float time;
		public bool hasAdditionalInfo;
		public string additionalInfo;

		public EventInfo ()
		{
		}

		/// <summary>
		/// Two records match when the clip names (compared through Utils.SafeCompare) and the exact
		/// float times are equal. Only when this record has hasAdditionalInfo set must
		/// additionalInfo match too. Example: {"Ataque_01_General_Small", 0.75} against a stored
		/// record with the same name and 0.75 gives true, but against 0.7501 gives false.
		/// </summary>
		public bool IsSame (EventInfo ei)
		{
			bool result = false;
			
			if (Utils.SafeCompare (nameAnimation, ei.nameAnimation) && time == ei.time) {
				result = true;
			}

			// Runs after the name and time test, so it can only turn a match into a mismatch,
			// never the reverse.
			if (hasAdditionalInfo && !Utils.SafeCompare (additionalInfo, ei.additionalInfo)) {
				result = false;
			}

			return result;
		}
	
	}
	
	protected static bool animationEventAdded = false;

	/// <summary>
	/// Shared by every enemy. The first Start to run finds it by GameObject name, and later
	/// instances reuse it.
	/// </summary>
	static public PoolFX poolFX = null;
	/// <summary>
	/// Static because AnimationClip assets are shared by every enemy using the same model, so an
	/// event added by one instance is already on the clip for all of them. Nothing in this class
	/// removes entries.
	/// </summary>
	protected static List<EventInfo> events = new List<EventInfo> ();

	protected EnemyIAController enemy;
	protected AnimationEventController animationEventController;
	/// <summary>
	/// The state the animation last reacted to. Update compares it with enemy.state each frame, and
	/// a mismatch triggers onceAnimation or changeState. Only those two methods, Update's HIT
	/// fallback and ActivateEnemy move it.
	/// </summary>
	protected EnemyIAController.ENEMY_STATE previousState;
	protected Animation animationController;
	protected bool waitAnimation;

	protected int directionAnimation;
	protected MoveEnemyController moveController;

	/// <summary>
	/// Callback handed to the model's AnimationEventController. The event added in
	/// AddAnimationEvent calls a method named executeAction on the Model object's components.
	/// </summary>
	protected Action action;

	protected AnimationEvent ev = new AnimationEvent ();

	/// <summary>
	/// One-shot flag set from outside before a hit. onceAnimation reads it when choosing the hit
	/// clip and clears it once the shield clip is used.
	/// </summary>
	protected bool hitInShield;
	protected bool hitFromTower;
	/// <summary>
	/// Read by onceAnimation when the death is first handled, to pick the death clip and its
	/// effects.
	/// </summary>
	protected Damage.TYPE typeOfDead;

	protected int percSpecialAnimation = 4;
	/// <summary>
	/// True while a hit or critical-hit clip plays. It stops Update's fallback from moving
	/// previousState off HIT before the clip's callback has restored the enemy state.
	/// </summary>
	protected bool waitingReturnAnimation;

	public GameObject parentFatalityFire;
	/// <summary>
	/// Speed factor applied to each clip as it starts: 1 normally, 0.5 while frozen.
	/// </summary>
	protected float offsetFrozen = 1;
	/// <summary>
	/// Name of the last clip cross-faded. It stays empty until the first clip, and while empty the
	/// frozen toggles touch no clip.
	/// </summary>
	protected string currentAnimation = string.Empty;

	private void Awake ()
	{
		// Turns off Unity's OnGUI layout pass for this behaviour.
		useGUILayout = false;
	}
	
	/// <summary>
	/// Resets per-life state so the next change of enemy.state is handled as a change from STOP. It
	/// clears both hit flags, drops the action here and on the event controller, and restores
	/// normal speed. setAction skips the event controller while it is still null.
	/// </summary>
	public virtual void ActivateEnemy ()
	{
		previousState = EnemyIAController.ENEMY_STATE.STOP;
		waitAnimation = false;
		offsetFrozen = 1f;
		hitInShield = false;
		hitFromTower = false;
		setAction (null);
		DesactivateFrozen ();
	}
	
	void Start ()
	{
		// Only the first enemy pays for GameObject.Find; the static field serves every later
		// instance.
		if (poolFX == null) {
			poolFX = GameObject.Find ("PoolFX").GetComponent<PoolFX> ();
		}

		// Both the Animation and the event controller live on a child named Model, so the clips
		// and their events belong to that child, not to this object.
		animationController = transform.FindChild ("Model").animation;
		animationEventController = transform.FindChild ("Model").GetComponent<AnimationEventController> ();
		enemy = GetComponent<EnemyIAController> ();
		moveController = GetComponent<MoveEnemyController> ();
		// Runs last because AddAnimationEvent indexes animationController, which must already be
		// set.
		initEventAnimation ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Covers the frames before Start has filled in the references.
		if (enemy == null) {
			return;
		}

		// Acts only on a change, so each state is handled once rather than every frame. A change
		// that changeState has no case for leaves previousState as it was, so it is retried each
		// frame until a case matches.
		if (enemy.state != previousState) {
			// One-shot reactions take priority over the looping-state table whenever the enemy is
			// dead, hit, critically hit or deflecting.
			if (enemy.IsDead || enemy.IsHitted || enemy.IsCriticalHitted || enemy.state == EnemyIAController.ENEMY_STATE.DEFLECT) {
				onceAnimation ();
			} else {
				changeState ();
			}
		} else {
			// When the hit clip has ended and no callback is pending, previousState is moved off
			// HIT. Unless enemy.state is MOVING_IN_LINE itself, the next frame then dispatches it
			// again as a change from MOVING_IN_LINE.
			if (!animationController.isPlaying && previousState == EnemyIAController.ENEMY_STATE.HIT && !waitingReturnAnimation) {
				previousState = EnemyIAController.ENEMY_STATE.MOVING_IN_LINE;
			}
		}
	}

	/// <summary>
	/// Marks the next hit as landing on the shield, so onceAnimation plays the shield clip instead
	/// of a random hit clip.
	/// </summary>
	public virtual void HitInShield ()
	{
		hitInShield = true;
	}

	/// <summary>
	/// Halves the playback speed of the clip now playing and of every clip started later, since
	/// each start applies offsetFrozen.
	/// </summary>
	public virtual void ActivateFrozen ()
	{
		offsetFrozen = 0.5f;
		ev.time = ev.time * 2;
		if (currentAnimation != string.Empty) {
			animationController [currentAnimation].speed = offsetFrozen;
		}
	}

	/// <summary>
	/// Sets the speed back to 1 on the current clip and for clips started later.
	/// </summary>
	public virtual void DesactivateFrozen ()
	{
		offsetFrozen = 1f;
		ev.time = ev.time * 0.5f;
		if (currentAnimation != string.Empty) {
			animationController [currentAnimation].speed = offsetFrozen;
		}
	}

	
	/// <summary>
	/// Stores the callback and passes it to the model's event controller when one exists. Before
	/// Start, the callback is only stored.
	/// </summary>
	public virtual void setAction (Action a)
	{
		action = a;
		if (animationEventController != null) {
			animationEventController.setAction (action);
		}
	}

	/// <summary>
	/// Must be set before the dead state arrives, because onceAnimation reads it only once, when
	/// the death is first handled.
	/// </summary>
	public virtual void SetTypeOfDead (Damage.TYPE t)
	{
		typeOfDead = t;
	}

	/// <summary>
	/// Virtual hook. The base version attaches one event at 0.75 s on the attack clip, and only
	/// when the Model child has an event controller to receive it.
	/// </summary>
	public virtual void initEventAnimation ()
	{
		if (animationEventController != null) {
			AddAnimationEvent ("Ataque_01_General_Small", 0.75f);
		}
	}

	/// <summary>
	/// Builds an event that calls executeAction at the given time. It adds the event to the named
	/// clip only if no matching record is in the shared list. Example: the first enemy calling this
	/// with ("Ataque_01_General_Small", 0.75) adds the event and the record. Every later enemy
	/// finds the record and adds nothing, so the clip fires the event once per play instead of once
	/// per enemy spawned.
	/// </summary>
	protected void AddAnimationEvent (string name, float time)
	{
		AnimationEvent ev = new AnimationEvent ();
		EventInfo ei = new EventInfo ();
		ei.nameAnimation = name;
		ei.time = time;
		ev.time = ei.time;
		ev.functionName = "executeAction";
		bool isSame = false;
		// There is no break after a match; the flag simply stays true for the rest of the loop.
		foreach (EventInfo e in events) {
			if (ei.IsSame (e)) {
				isSame = true;
			}
		}
		
		if (!isSame) {
			// Fails with a null reference if the Animation has no state by this name, because the
			// indexer then yields nothing to take .clip from.
			animationController [ei.nameAnimation].clip.AddEvent (ev);
			events.Add (ei);
		}
	}

	/// <summary>
	/// Fire fatality: starts the fire effect for the given time, waits that long, then starts
	/// smoke. The smoke uses the position the enemy has when the coroutine resumes.
	/// </summary>
	public virtual IEnumerator PlayEffectFire (float time)
	{
		poolFX.Play (PoolFX.FX_TYPE.FATALITY_FIRE, transform.position, time);
		yield return new WaitForSeconds (time);
		poolFX.Play (PoolFX.FX_TYPE.SMOKE_FIRE, transform.position, true);
	}

	/// <summary>
	/// Same pattern for electric deaths, but the first effect uses the Play overload that takes a
	/// bool instead of a duration.
	/// </summary>
	public virtual IEnumerator PlayEffectElectric (float time)
	{
		poolFX.Play (PoolFX.FX_TYPE.FATALITY_ELECTRIC, transform.position, true);
		yield return new WaitForSeconds (time);
		poolFX.Play (PoolFX.FX_TYPE.SMOKE_ELECTRIC, transform.position, true);
	}

	/// <summary>
	/// Empty hook that onceAnimation calls when a hit interrupts a special move. Subclasses that
	/// keep special-move state override it.
	/// </summary>
	public virtual void ResetSpecialMove ()
	{
	}

	/// <summary>
	/// Marks the next hit as coming from the tower. A tower hit takes priority over the shield
	/// flag, which is then left set for a later hit.
	/// </summary>
	public virtual void HitFromTower ()
	{
		hitFromTower = true;
	}
	
	/// <summary>
	/// Plays the one-shot clip for a death, hit or critical hit, checked in that order, and records
	/// the matching previousState so Update does not start it again next frame. After a hit or
	/// critical hit, the clip's end sends the enemy back to a state from GetLastValidState. After a
	/// death the clip's end requests DESTROY, except for ice deaths, which move to FROZEN_DEAD at
	/// once. A DEFLECT state that is none of the three matches no branch here.
	/// </summary>
	public virtual void onceAnimation ()
	{
		if (enemy.IsDead) {
			previousState = EnemyIAController.ENEMY_STATE.DEAD;
			
			string animationName = string.Empty;

			// Plain deaths pick one of three clips. Random.Range with ints excludes the upper
			// bound, so r runs from 1 to 8. Values 1 to 3 and 4 to 6 each give a 3-in-8 chance; 7
			// and 8 give a 2-in-8 chance.
			if (typeOfDead == Damage.TYPE.BASIC || typeOfDead == Damage.TYPE.STUN || typeOfDead == Damage.TYPE.POISON) {
				int r = UnityEngine.Random.Range (1, 9);
				if (r <= 3) {
					animationName = "Muerte_01_General_Small";
				} else if (r > 3 && r <= 6) {
					animationName = "Muerte_02_General_Small";
				} else if (r > 6) {
					animationName = "Muerte_03_General_Small";
				}
			} else if (typeOfDead == Damage.TYPE.FIRE) {
				animationName = "Fatality_Fire_Small";
				// The fire effect runs alongside the death clip. The 2.75 s passed here is the
				// effect's duration, and smoke follows it.
				StartCoroutine (PlayEffectFire (2.75f));
			} else if (typeOfDead == Damage.TYPE.ELECTRIC) {
				animationName = "Fatality_Electric_Small";
				StartCoroutine (PlayEffectElectric (2.0f));
			} else if (typeOfDead == Damage.TYPE.ICE) {
				// Ice skips launchAnimation: the clip is started here and the enemy goes straight
				// to FROZEN_DEAD, so this class schedules no DESTROY callback for it.
				animationName = "Fatality_Ice_Small";
				animationController [animationName].speed = offsetFrozen;
				animationController.CrossFade (animationName, 0.2f);
				currentAnimation = animationName;
				enemy.ChangeStateTo (EnemyIAController.ENEMY_STATE.FROZEN_DEAD);
			} else if (typeOfDead == Damage.TYPE.EXPLOSIVE) {
				// Explosive deaths set no clip name, so launchAnimation receives an empty string
				// and calls its callback at once. The skull effect starts and the enemy is
				// switched to DESTROY within this same call. Any death type not listed also leaves
				// the name empty and behaves the same way.
				poolFX.Play (PoolFX.FX_TYPE.SKULL_EXPLODE_SMALL, transform.position, 2f);
			}
			if (typeOfDead != Damage.TYPE.ICE) {
				// The destroy request waits until the death clip has stopped playing.
				StartCoroutine (launchAnimation (animationName, delegate() {
					enemy.ChangeStateTo (EnemyIAController.ENEMY_STATE.DESTROY);	
				}));
			}
		} else if (enemy.IsHitted) {
			// Further hits are ignored while HIT is already the handled state.
			if (previousState != EnemyIAController.ENEMY_STATE.HIT) {
				// A hit that interrupts a special move, cover, stun or stop resets the enemy's
				// movement timer. A special move also gets ResetSpecialMove first.
				if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
					ResetSpecialMove ();
					enemy.ResetTimeMoving ();
				} else if (previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE || previousState == EnemyIAController.ENEMY_STATE.STUN || previousState == EnemyIAController.ENEMY_STATE.STOP) {
					enemy.ResetTimeMoving ();
				}
				
				previousState = EnemyIAController.ENEMY_STATE.HIT;
				
				string animationName = string.Empty;
				if (hitFromTower) {
					animationName = "Danio_Torre_General_Small";
					// The tower flag is used up by one hit. The shield flag is likewise used up
					// by the hit that plays the shield clip.
					hitFromTower = false;
				} else {
					if (!hitInShield) {
						// Random.Range(0, 10) yields 0 to 9, so each of the two hit clips gets
						// five of the ten values: even picks the first clip, odd the second.
						int r = UnityEngine.Random.Range (0, 10);
						if (r % 2 == 0) {
							animationName = "Danios_01_General_Small";
						} else {
							animationName = "Danios_02_General_Small";
						}
					} else {
						animationName = "Danios_04_Escudo_General_Small";
						hitInShield = false;
					}
				}
				
				// Set before the coroutine starts, so Update's HIT fallback cannot fire until the
				// callback runs.
				waitingReturnAnimation = true;
				StartCoroutine (launchAnimation (animationName, delegate() {
					// If the enemy froze to death during the hit clip, the callback leaves the
					// state alone and waitingReturnAnimation stays true.
					if (enemy.state != EnemyIAController.ENEMY_STATE.FROZEN_DEAD) {
						waitingReturnAnimation = false;
						// DEAD and STOP are passed to the enemy's lookup; how they are used is
						// decided inside GetLastValidState.
						EnemyIAController.ENEMY_STATE lastState = enemy.GetLastValidState (EnemyIAController.ENEMY_STATE.DEAD, EnemyIAController.ENEMY_STATE.STOP);
						enemy.ChangeStateTo (lastState);
					}
				}));
			}
		} else if (enemy.IsCriticalHitted) {
			// Only a special move resets the movement timer on a critical hit, and
			// ResetSpecialMove is not called here.
			if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				enemy.ResetTimeMoving ();
			}

			previousState = EnemyIAController.ENEMY_STATE.HIT_CRITICAL;
			string animationName = "Danios_Critico_General_Small";
				
			waitingReturnAnimation = true;
			StartCoroutine (launchAnimation (animationName, delegate() {
				waitingReturnAnimation = false;
				// Passes STOP for both of the lookup's arguments.
				enemy.ChangeStateTo (enemy.GetLastValidState (EnemyIAController.ENEMY_STATE.STOP, EnemyIAController.ENEMY_STATE.STOP));
			}));
		}	
	}
	
	/// <summary>
	/// Coroutine that cross-fades to a clip over f seconds at the current frozen speed. It then
	/// yields a frame at a time until that clip stops playing and runs the callback. The do-while
	/// waits at least one frame, so the callback never runs in the frame the clip starts. With an
	/// empty name nothing is yielded, so the callback runs synchronously inside StartCoroutine.
	/// </summary>
	protected IEnumerator launchAnimation (string anim, Action a, float f = 0.2f)
	{
		if (anim.Length > 0) {
			animationController [anim].speed = offsetFrozen;
			animationController.CrossFade (anim, f);
			currentAnimation = anim;
			// If another clip is cross-faded in meanwhile, this one stops after the fade and the
			// callback runs then.
			do {
				yield return null;
			} while (animationController.IsPlaying (anim));
			
			a ();
		} else {
			a ();
		}
	}
	
	/// <summary>
	/// Looping-clip table: the outer branch is the state last handled, the inner one the new
	/// enemy.state. A matching pair starts its clip at the frozen speed and records the new state.
	/// A pair with no case changes nothing, so Update calls this again every frame while the states
	/// differ. For example, STOP to RUN plays the run cycle, but STOP to WAIT_FRONT_ENEMY has no
	/// case and stays pending.
	/// </summary>
	public virtual void changeState ()
	{
		if (previousState == EnemyIAController.ENEMY_STATE.STOP) {
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				animationController ["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Correr_General_Small", 0.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		} else if (previousState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				// The special move's duration is read from the cover clip's length, so
				// enemy.timeSpecialMove follows that clip.
				string anim = "Cubrirse_Medieval";
				animationController [anim].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController [anim].length;
				animationController.CrossFade (anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
			}
		} else if (previousState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
			if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				animationController ["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ataque_01_General_Small", 0.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				// MOVING and MOVING_IN_LINE share the walk cycle, so only the state is recorded
				// and the running clip continues.
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController ["Iddle_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_General_Small", 0.2f);
				currentAnimation = "Iddle_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				animationController ["Cubrirse_Medieval"].speed = offsetFrozen;
				animationController.CrossFade ("Cubrirse_Medieval", 0.2f);
				currentAnimation = "Cubrirse_Medieval";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				string anim = "Cubrirse_Medieval";
				animationController [anim].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController [anim].length;
				animationController.CrossFade (anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
				
			}
		} else if (previousState == EnemyIAController.ENEMY_STATE.MOVING) {
			if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				string anim = "Cubrirse_Medieval";
				animationController [anim].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController [anim].length;
				animationController.CrossFade (anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				// Sends the stored action to the model's event controller again before the attack
				// clip starts, since that clip's event calls executeAction.
				setAction (action);
				animationController ["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ataque_01_General_Small", 0.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL) {
				setAction (action);
				animationController ["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ataque_01_General_Small", 0.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
				animationController ["Cubrirse_Medieval"].speed = offsetFrozen;
				animationController.CrossFade ("Cubrirse_Medieval", 0.2f);
				currentAnimation = "Cubrirse_Medieval";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				animationController ["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Correr_General_Small", 0.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController ["Iddle_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_General_Small", 0.2f);
				currentAnimation = "Iddle_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				animationController ["Cubrirse_Medieval"].speed = offsetFrozen;
				animationController.CrossFade ("Cubrirse_Medieval", 0.2f);
				currentAnimation = "Cubrirse_Medieval";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				// Same shared walk cycle as the reverse case above, so no new clip starts.
				previousState = enemy.state;
			}
		} else if (previousState == EnemyIAController.ENEMY_STATE.RUN) {
			if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				setAction (action);
				animationController ["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ataque_01_General_Small", 0.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL) {
				setAction (action);
				animationController ["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ataque_01_General_Small", 0.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
				// This line sets the speed on animationController, which was taken from the Model
				// child. The cross-fade on the next line also goes to animationController.
				animationController ["Cubrirse_Medieval"].speed = offsetFrozen;
				animationController.CrossFade ("Cubrirse_Medieval", 0.2f);
				currentAnimation = "Cubrirse_Medieval";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			}
		} else if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				animationController ["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Correr_General_Small", 0.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				setAction (action);
				animationController ["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ataque_01_General_Small", 0.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController ["Iddle_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_General_Small", 0.2f);
				currentAnimation = "Iddle_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			}
		} else if (previousState == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				animationController ["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Correr_General_Small", 0.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		} else if (previousState == EnemyIAController.ENEMY_STATE.HIT) {
			// The hit callback's GetLastValidState result arrives here as a change from HIT, and
			// the returned state picks the looping clip to resume.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				animationController ["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Correr_General_Small", 0.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				string anim = "Cubrirse_Medieval";
				animationController [anim].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController [anim].length;
				animationController.CrossFade (anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				setAction (action);
				animationController ["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ataque_01_General_Small", 0.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController ["Iddle_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_General_Small", 0.2f);
				currentAnimation = "Iddle_General_Small";
				previousState = enemy.state;
			}
		} else if (previousState == EnemyIAController.ENEMY_STATE.HIT_CRITICAL) {
			// The same targets as after a normal hit, reached when the critical-hit callback
			// restores the state.
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				animationController ["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Correr_General_Small", 0.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				string anim = "Cubrirse_Medieval";
				animationController [anim].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController [anim].length;
				animationController.CrossFade (anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				setAction (action);
				animationController ["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ataque_01_General_Small", 0.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController ["Iddle_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_General_Small", 0.2f);
				currentAnimation = "Iddle_General_Small";
				previousState = enemy.state;
			}
		} else if (previousState == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				animationController ["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Correr_General_Small", 0.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		} else if (previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				animationController ["Ciclo_Correr_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Correr_General_Small", 0.2f);
				currentAnimation = "Ciclo_Correr_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				animationController ["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		} else if (previousState == EnemyIAController.ENEMY_STATE.STUN) {
			if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController ["Iddle_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Iddle_General_Small", 0.2f);
				currentAnimation = "Iddle_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				animationController ["Ciclo_Caminar_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ciclo_Caminar_General_Small", 0.2f);
				currentAnimation = "Ciclo_Caminar_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				string anim = "Cubrirse_Medieval";
				animationController [anim].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController [anim].length;
				animationController.CrossFade (anim, 0.2f);
				currentAnimation = anim;
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				animationController ["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade ("Ataque_01_General_Small", 0.2f);
				currentAnimation = "Ataque_01_General_Small";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
				animationController ["Cubrirse_Medieval"].speed = offsetFrozen;
				animationController.CrossFade ("Cubrirse_Medieval", 0.2f);
				currentAnimation = "Cubrirse_Medieval";
				previousState = enemy.state;
			} else if (enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				animationController ["Cubrirse_Medieval"].speed = offsetFrozen;
				animationController.CrossFade ("Cubrirse_Medieval", 0.2f);
				currentAnimation = "Cubrirse_Medieval";
				previousState = enemy.state;
			}
		}
	}

	/// <summary>
	/// Performs the four steps each changeState case repeats: speed, cross-fade, clip name and
	/// recording enemy.state. It always records enemy.state, so it does not fit the cases that
	/// record DESTROY_OBSTACLE for a different state.
	/// </summary>
	private void SetAnimation (string animationName, float crossFadeTime)
	{
		animationController [animationName].speed = offsetFrozen;
		animationController.CrossFade (animationName, crossFadeTime);
		currentAnimation = animationName;
		previousState = enemy.state;
	}
	
	/// <summary>
	/// Stops every clip on the model's Animation but leaves currentAnimation and previousState
	/// unchanged. The frozen toggles still address the last clip name, and Update still compares
	/// against the old state.
	/// </summary>
	public virtual void stopState ()
	{
		animationController.Stop ();
	}
}
