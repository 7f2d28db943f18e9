/*
 * Plays animation clips on an enemy model according to the AI state of the same object, and throws
 * pooled blade objects during its attacks. Start takes the Animation and event controller from the
 * child named "Model" and the AI and movement components from the object. It also creates the
 * shared blade list and registers the attack clip with the event setup. changeState is a
 * transition table keyed first by previousState and then by enemy.state. Each matching pair
 * cross-fades one clip, records its name and copies the new state into previousState. Attack
 * entries hand ThrowBlade to setAction, and ThrowBlade starts a coroutine that reuses an inactive
 * blade from the static list or clones a new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class AnimationAsesinoController : AnimationEnemyController
{
	/// <summary>
	/// Prefab that CreateBlade clones when no pooled blade is free. It must carry a ThrowableObject
	/// component, because GetComponent&lt;ThrowableObject&gt;() is used on every clone without a
	/// null check.
	/// </summary>
	public GameObject blade;
	/// <summary>
	/// Spawn point for blades. New clones are instantiated at its position, and reused blades
	/// receive its position through SetDamage. It is read at throw time, so it follows the model as
	/// it moves.
	/// </summary>
	public Transform bladeParent;
	/// <summary>
	/// Static, so one list holds the blades of every instance of this class. The first Start to run
	/// creates it, and this class only ever adds to it. A blade counts as free while it is
	/// inactive, so deactivating a thrown blade is what returns it to the pool.
	/// </summary>
	protected static List<GameObject> bladeInstances = null;
	#region METODOS CONDUCTUALES
	/// <summary>
	/// Handed to setAction by the attack entries of changeState. It is virtual, so a subclass can
	/// replace the whole throw. The activeSelf check matters because Unity cannot start a coroutine
	/// on an inactive GameObject; an inactive enemy simply throws nothing.
	/// </summary>
	public virtual void ThrowBlade()
	{
		if (gameObject.activeSelf)
			StartCoroutine (CreateBlade ());
	}
	/// <summary>
	/// Readies a blade one frame after ThrowBlade. If a pooled blade is free, it reactivates it;
	/// otherwise it clones the prefab and adds the clone to the shared list. The pool therefore
	/// grows only when every existing blade is active or destroyed. Example: with three blades in
	/// the list and two in flight, the third is reused; with all three in flight, a fourth is
	/// created.
	/// </summary>
	private IEnumerator CreateBlade()
	{
		// Waits one frame before any pooling work, so the blade appears on the frame after the
		// throw is triggered, and bladeParent is read at that later moment.
		yield return null;
		GameObject instantBlade = GetBladeInstance ();

		// Null means no inactive blade was found, which includes the empty list on the very first
		// throw.
		if (instantBlade == null) 
		{
			// Identity rotation: the clone takes only bladeParent's position and ignores its
			// rotation.
			instantBlade = (GameObject)Instantiate (blade, bladeParent.position, Quaternion.identity);
			// Damage is read from the AI component's enemyDamageDistance at throw time, so a
			// change to that value affects every later blade.
			instantBlade.GetComponent<ThrowableObject>().SetDamage(enemy.enemyDamageDistance);
			// The new clone is active, so GetBladeInstance skips it until something deactivates
			// it.
			bladeInstances.Add (instantBlade);
		}
		else 
		{
			// A reused blade was not placed by Instantiate and stays wherever it was left. For
			// that reason the two-argument SetDamage overload also receives the spawn position.
			instantBlade.SetActive(true);
			instantBlade.GetComponent<ThrowableObject>().SetDamage(enemy.enemyDamageDistance, bladeParent.position);
		}
	}
	
	/// <summary>
	/// Scans the shared list in order and returns the first blade that still exists and is
	/// inactive, or null when none qualifies. Destroyed blades stay in the list, so each one still
	/// costs a step of the scan but is never returned. The list must already exist, which happens
	/// in the first Start of this class.
	/// </summary>
	protected GameObject GetBladeInstance()
	{
		// The loop variable shadows the blade prefab field; inside the loop, blade means the
		// pooled instance.
		foreach (GameObject blade in bladeInstances)
		{
			// The null test uses Unity's overloaded equality, so an object destroyed elsewhere
			// compares equal to null even though the list still holds the reference.
			if(blade != null  && !blade.activeSelf)
				return blade;
		}
		return null;
	}
	#endregion

	#region METODOS HEREDADOS
	/// <summary>
	/// Declared with new, so it hides any base Awake instead of overriding it, and this body does
	/// not call the base version.
	/// </summary>
	new void Awake()
	{
		// Turns off the GUILayout pass that Unity would otherwise run for OnGUI calls on this
		// behaviour.
		useGUILayout = false;
	}
	
	/// <summary>
	/// Wires up the components that changeState and ThrowBlade depend on. initEventAnimation must
	/// come last, because it checks animationEventController, which is only assigned a few lines
	/// earlier.
	/// </summary>
	void Start ()
	{
		// The lookup runs only while the field is empty. It requires the scene to contain an
		// active object named "PoolFX" carrying a PoolFX component; otherwise Find returns null
		// and the GetComponent call fails.
		if(poolFX == null)
		{
			poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
		}
		
		// Whichever instance starts first creates the static pool; later instances find it
		// non-null and share the same list.
		if(bladeInstances == null)
		{
			bladeInstances = new List<GameObject>();
		}
		
		// The Animation component sits on the child named "Model", not on this object. Every clip
		// name used in changeState must exist on it, because indexing a missing clip returns null
		// and setting its speed then fails.
		animationController = transform.FindChild ("Model").animation;
		
		// Also taken from the "Model" child. It may be null, which initEventAnimation tolerates.
		animationEventController = transform.FindChild ("Model").GetComponent<AnimationEventController> ();
		enemy = GetComponent<EnemyIAController> ();
		moveController = GetComponent<MoveEnemyController> ();
		
		initEventAnimation ();
	}
	
	/// <summary>
	/// Extends the base event setup with one extra entry for the attack clip. The entry is skipped
	/// when the model has no AnimationEventController.
	/// </summary>
	public override void initEventAnimation ()
	{
		base.initEventAnimation ();
		if(animationEventController != null)
		{
			// Passes the attack clip's name and 3.25f to the base AddAnimationEvent. This is the
			// same clip that changeState pairs with ThrowBlade.
			AddAnimationEvent ("Ataque_Asesino", 3.25f);
		}
	}
	
	/// <summary>
	/// The outer chain picks a row from previousState and the inner chain picks a column from
	/// enemy.state. A matching pair sets the clip's speed to offsetFrozen, cross-fades to it over
	/// 0.2 seconds, stores its name in currentAnimation and updates previousState. A pair with no
	/// entry does nothing, not even updating previousState, so the same row is checked again on the
	/// next call. Adding a state means adding it as a column in every row it can follow and as a
	/// row of its own.
	/// </summary>
	public override void changeState ()
	{
		if(previousState==EnemyIAController.ENEMY_STATE.IDDLE)
		{
			// Row for IDDLE. No branch in this method writes IDDLE into previousState, so this row
			// applies only while previousState still holds that value on entry. MOVING, RUN and
			// MOVING_IN_LINE all map to the same run cycle, and there is no attack entry from
			// here.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.RUN)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			
			else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN)
			{
				// Stun uses a clip shared by name with other enemy types. Of the other rows, only
				// RUN has no STUN entry, so a stun that begins straight from RUN leaves the
				// animation unchanged until some later pair matches.
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				currentAnimation="Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		}
		else if(previousState==EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
		{
			// Row for WAIT_FRONT_ENEMY. From here the enemy resumes the run cycle, is stunned, or
			// starts a special move; any other state leaves the idle clip playing.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN)
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				currentAnimation="Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				// Special move: chooses between the assassin attack and the shared special clip.
				// Random.Range with int arguments excludes its upper bound, so the roll runs from
				// 0 to 98, and the special clip plays when the roll is below percSpecialAnimation.
				// Example: with percSpecialAnimation at 25, the special clip wins on 25 of 99
				// outcomes (0–24), about 25.3 percent. A value of 99 or more always picks it, and
				// 0 or less never does.
				string animationName = "Ataque_Asesino";
				int currentPercentageSpecial = UnityEngine.Random.Range(0,99);
				
				if(currentPercentageSpecial<percSpecialAnimation)
				{
					animationName = "Especial_General_Small";
				}
				
				animationController[animationName].speed = offsetFrozen;
				// Tells the AI how long the special move lasts. AnimationState.length is the
				// clip's own duration and does not change with the speed set on the line above.
				enemy.timeSpecialMove = animationController[animationName].length;
				// ThrowBlade is set whichever of the two clips was picked, before the cross-fade
				// starts.
				setAction (ThrowBlade);
				animationController.CrossFade(animationName,0.2f);
				currentAnimation=animationName;
				previousState = enemy.state;
			}
		}
		else if(previousState==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
		{
			// Row for MOVING_IN_LINE. Its MOVING entry only updates previousState, because both
			// states already use the run cycle. Its COVER and INFINITY entries play the attack
			// clip with ThrowBlade set.
			if(enemy.state==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				currentAnimation="Ataque_01_General_Small";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING)
			{
				// No cross-fade: the run cycle keeps playing and only the recorded state changes.
				// This mirrors the MOVING_IN_LINE entry of the MOVING row.
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				// Waiting behind another enemy shows the assassin idle clip.
				animationController["Iddle_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Asesino",0.2f);
				currentAnimation="Iddle_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_MOVE)
			{
				// Cover moves throw a blade but, unlike the special moves, do not write
				// enemy.timeSpecialMove.
				animationController["Ataque_Asesino"].speed = offsetFrozen;
				setAction (ThrowBlade);
				animationController.CrossFade("Ataque_Asesino",0.2f);
				currentAnimation="Ataque_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
			{
				animationController["Ataque_Asesino"].speed = offsetFrozen;
				setAction (ThrowBlade);
				animationController.CrossFade("Ataque_Asesino",0.2f);
				currentAnimation="Ataque_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN)
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				currentAnimation="Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE)
			{
				// In this row the infinite special move always uses the attack clip with no random
				// roll, and records its length in timeSpecialMove. The HIT row rolls for this
				// state instead.
				animationController["Ataque_Asesino"].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController["Ataque_Asesino"].length;
				setAction (ThrowBlade);
				animationController.CrossFade("Ataque_Asesino",0.2f);
				currentAnimation="Ataque_Asesino";
				previousState = enemy.state;
			}			
			else if(enemy.state==EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animationName = "Ataque_Asesino";
				int currentPercentageSpecial = UnityEngine.Random.Range(0,99);
				
				if(currentPercentageSpecial<percSpecialAnimation)
				{
					animationName = "Especial_General_Small";
				}
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				setAction (ThrowBlade);
				animationController.CrossFade(animationName,0.2f);
				currentAnimation=animationName;
				previousState = enemy.state;
			}
		}
		else if(previousState==EnemyIAController.ENEMY_STATE.MOVING)
		{
			// Row for MOVING, which has the widest set of exits: attacks, obstacle destruction,
			// cover at walls, running, waiting, stun, and the silent switch to MOVING_IN_LINE.
			if(enemy.state==EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animationName = "Ataque_Asesino";
				int currentPercentageSpecial = UnityEngine.Random.Range(0,99);
				
				if(currentPercentageSpecial<percSpecialAnimation)
				{
					animationName = "Especial_General_Small";
				}
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				setAction (ThrowBlade);
				animationController.CrossFade(animationName,0.2f);
				currentAnimation=animationName;
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				// Passes the action currently stored in the base field back to setAction, instead
				// of ThrowBlade, before the obstacle attack clip plays.
				setAction(this.action);
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				currentAnimation="Ataque_01_General_Small";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.IN_MINI_WALL)
			{
				// In this row, both wall states use the cover clip. From the RUN row, the same
				// states play attack clips instead.
				animationController["Cubrirse_Medieval"].speed = offsetFrozen;
				animationController.CrossFade("Cubrirse_Medieval",0.2f);
				currentAnimation="Cubrirse_Medieval";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
			{
				animationController["Cubrirse_Medieval"].speed = offsetFrozen;
				animationController.CrossFade("Cubrirse_Medieval",0.2f);
				currentAnimation="Cubrirse_Medieval";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.RUN)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				animationController["Iddle_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Asesino",0.2f);
				currentAnimation="Iddle_Asesino";
				previousState = enemy.state;
			}
			
			else if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_MOVE)
			{
				animationController["Ataque_Asesino"].speed = offsetFrozen;
				setAction (ThrowBlade);
				animationController.CrossFade("Ataque_Asesino",0.2f);
				currentAnimation="Ataque_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
			{
				animationController["Ataque_Asesino"].speed = offsetFrozen;
				setAction (ThrowBlade);
				animationController.CrossFade("Ataque_Asesino",0.2f);
				currentAnimation="Ataque_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN)
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				currentAnimation="Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				// Counterpart of the MOVING entry in the MOVING_IN_LINE row: only the recorded
				// state changes.
				previousState = enemy.state;
			}
		}
		else if(previousState==EnemyIAController.ENEMY_STATE.RUN)
		{
			//Si el enemigo desea destruir obstaculos
			if(enemy.state==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				// Row for RUN. It has no STUN entry and handles only obstacle, wall and MOVING
				// states.
				setAction(this.action);
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				currentAnimation="Ataque_01_General_Small";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}//Llego al punto maximo de la mini pared
			else if(enemy.state==EnemyIAController.ENEMY_STATE.IN_MINI_WALL)
			{
				// Reaching the mini wall plays the obstacle attack clip, after the same setAction
				// call as the DESTROY_OBSTACLE entry above.
				setAction(this.action);
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				currentAnimation="Ataque_01_General_Small";
				// Records DESTROY_OBSTACLE even though enemy.state is IN_MINI_WALL, so the next
				// call reads the DESTROY_OBSTACLE row, whose exits are MOVING, MOVING_IN_LINE, RUN
				// and STUN.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}//Encontre al enemigo
			else if(enemy.state==EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
			{
				// Reaching the enemy wall plays the attack clip without calling setAction, so this
				// entry registers no new action.
				animationController["Ataque_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Asesino",0.2f);
				currentAnimation="Ataque_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
		}
		else if(previousState==EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) 
		{
			// Row for SPECIAL_MOVE, entered after the attack or special clip. Its exits return to
			// running, waiting, stun or obstacle destruction; another special move cannot follow
			// directly.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.RUN)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN)
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				currentAnimation="Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				setAction(this.action);
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				currentAnimation="Ataque_01_General_Small";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				animationController["Iddle_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Asesino",0.2f);
				currentAnimation="Iddle_Asesino";
				previousState = enemy.state;
			}
			
			else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
		}
		else if(previousState==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
		{
			// Row for DESTROY_OBSTACLE, reached from several rows that store this constant. Each
			// exit goes back to the run cycle or to stun.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.RUN)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN)
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				currentAnimation="Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		}
		else if(previousState==EnemyIAController.ENEMY_STATE.HIT)
		{
			// Row for HIT. No branch in this method writes HIT into previousState, so this row
			// applies only when previousState holds HIT on entry. It has the most exits, including
			// both static-cover states and both INFINITY states.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.RUN)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animationName = "Ataque_Asesino";
				int currentPercentageSpecial = UnityEngine.Random.Range(0,99);
				
				if(currentPercentageSpecial<percSpecialAnimation)
				{
					animationName = "Especial_General_Small";
				}
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				setAction (ThrowBlade);
				animationController.CrossFade(animationName,0.2f);
				currentAnimation=animationName;
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				setAction(this.action);
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				currentAnimation="Ataque_01_General_Small";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			
			else if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
			{
				animationController["Ataque_Asesino"].speed = offsetFrozen;
				setAction (ThrowBlade);
				animationController.CrossFade("Ataque_Asesino",0.2f);
				currentAnimation="Ataque_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE)
			{
				animationController["Iddle_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Asesino",0.2f);
				currentAnimation="Iddle_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE)
			{
				// The MOVING_IN_LINE, HIT_CRITICAL, STUN and INFINITY_IDDLE rows always use the
				// attack clip here. This INFINITY_SPECIAL_MOVE entry instead rolls for the special
				// clip the same way SPECIAL_MOVE does.
				string animationName = "Ataque_Asesino";
				int currentPercentageSpecial = UnityEngine.Random.Range(0,99);
				
				if(currentPercentageSpecial<percSpecialAnimation)
				{
					animationName = "Especial_General_Small";
				}
				
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				setAction (ThrowBlade);
				animationController.CrossFade(animationName,0.2f);
				currentAnimation=animationName;
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.INFINITY_IDDLE)
			{
				animationController["Iddle_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Asesino",0.2f);
				currentAnimation="Iddle_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN)
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				currentAnimation="Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				animationController["Iddle_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Asesino",0.2f);
				currentAnimation="Iddle_Asesino";
				previousState = enemy.state;
			}
		}
		else if(previousState==EnemyIAController.ENEMY_STATE.HIT_CRITICAL)
		{
			// Row for HIT_CRITICAL. Its exits match the HIT row, except that INFINITY_SPECIAL_MOVE
			// always uses the attack clip.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING) 
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.RUN) 
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animationName = "Ataque_Asesino";
				int currentPercentageSpecial = UnityEngine.Random.Range(0,99);
				
				if(currentPercentageSpecial<percSpecialAnimation)
				{
					animationName = "Especial_General_Small";
				}
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				setAction (ThrowBlade);
				animationController.CrossFade(animationName,0.2f);
				currentAnimation=animationName;
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				setAction(this.action);
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				currentAnimation="Ataque_01_General_Small";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			
			else if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
			{
				animationController["Ataque_Asesino"].speed = offsetFrozen;
				setAction (ThrowBlade);
				animationController.CrossFade("Ataque_Asesino",0.2f);
				currentAnimation="Ataque_Asesino";
				previousState = enemy.state;
			}
			else  if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE)
			{
				animationController["Iddle_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Asesino",0.2f);
				currentAnimation="Iddle_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE)
			{
				animationController["Ataque_Asesino"].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController["Ataque_Asesino"].length;
				setAction (ThrowBlade);
				animationController.CrossFade("Ataque_Asesino",0.2f);
				currentAnimation="Ataque_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.INFINITY_IDDLE)
			{
				animationController["Iddle_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Asesino",0.2f);
				currentAnimation="Iddle_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN)
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				currentAnimation="Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				animationController["Iddle_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Asesino",0.2f);
				currentAnimation="Iddle_Asesino";
				previousState = enemy.state;
			}
		}
		else if(previousState==EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
		{
			// Row for IN_ENEMY_WALL: leaving the wall returns to the run cycle or to stun.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.RUN)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN)
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				currentAnimation="Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		}
		else if(previousState==EnemyIAController.ENEMY_STATE.COVER_MOVE)
		{
			// Row for COVER_MOVE, with the same four exits as the IN_ENEMY_WALL row.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.RUN)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN)
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				currentAnimation="Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		}
		else if(previousState==EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
		{
			// Row for COVER_STATIC_MOVE. Moving to COVER_STATIC_IDDLE switches to the idle clip,
			// and the COVER_STATIC_IDDLE row sends COVER_STATIC_MOVE back to the attack clip with
			// ThrowBlade. Alternating the two states therefore repeats the throw.
			if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE)
			{
				animationController["Iddle_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Asesino",0.2f);
				currentAnimation="Iddle_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN)
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				currentAnimation="Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
		}
		else if(previousState==EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE)
		{
			// Each return to COVER_STATIC_MOVE sets ThrowBlade again and restarts the attack clip,
			// but records no timeSpecialMove.
			if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
			{
				animationController["Ataque_Asesino"].speed = offsetFrozen;
				setAction (ThrowBlade);
				animationController.CrossFade("Ataque_Asesino",0.2f);
				currentAnimation="Ataque_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN)
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				currentAnimation="Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		}
		else if(previousState==EnemyIAController.ENEMY_STATE.STUN)
		{
			// Row for STUN, from which almost every other behaviour can resume, including the
			// cover, wall and INFINITY states.
			if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
			{
				animationController["Iddle_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Asesino",0.2f);
				currentAnimation="Iddle_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.MOVING)
			{
				animationController["Ciclo_Correr_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Correr_Asesino",0.2f);
				currentAnimation="Ciclo_Correr_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
			{
				string animationName = "Ataque_Asesino";
				int currentPercentageSpecial = UnityEngine.Random.Range(0,99);
				
				if(currentPercentageSpecial<percSpecialAnimation)
				{
					animationName = "Especial_General_Small";
				}
				
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				setAction (ThrowBlade);
				animationController.CrossFade(animationName,0.2f);
				currentAnimation=animationName;
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
			{
				// Unlike the DESTROY_OBSTACLE entries in the MOVING, RUN, SPECIAL_MOVE, HIT and
				// HIT_CRITICAL rows, this one calls no setAction, and it stores enemy.state
				// directly.
				animationController["Ataque_01_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_01_General_Small",0.2f);
				currentAnimation="Ataque_01_General_Small";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
			{
				animationController["Cubrirse_Medieval"].speed = offsetFrozen;
				animationController.CrossFade("Cubrirse_Medieval",0.2f);
				currentAnimation="Cubrirse_Medieval";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_MOVE)
			{
				animationController["Ataque_Asesino"].speed = offsetFrozen;
				setAction (ThrowBlade);
				animationController.CrossFade("Ataque_Asesino",0.2f);
				currentAnimation="Ataque_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE)
			{
				animationController["Iddle_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Asesino",0.2f);
				currentAnimation="Iddle_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
			{
				animationController["Ataque_Asesino"].speed = offsetFrozen;
				setAction (ThrowBlade);
				animationController.CrossFade("Ataque_Asesino",0.2f);
				currentAnimation="Ataque_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.INFINITY_IDDLE) 
			{
				animationController["Iddle_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Asesino",0.2f);
				currentAnimation="Iddle_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE)
			{
				animationController["Ataque_Asesino"].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController["Ataque_Asesino"].length;
				setAction (ThrowBlade);
				animationController.CrossFade("Ataque_Asesino",0.2f);
				currentAnimation="Ataque_Asesino";
				previousState = enemy.state;
			}
		}
		else if(previousState==EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE)
		{
			// Row for INFINITY_SPECIAL_MOVE: only INFINITY_IDDLE or STUN can follow. Together with
			// the INFINITY_IDDLE row, this forms a loop of idle and attack that, within this
			// table, only a stun leaves.
			if(enemy.state==EnemyIAController.ENEMY_STATE.INFINITY_IDDLE)
			{
				animationController["Iddle_Asesino"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Asesino",0.2f);
				currentAnimation="Iddle_Asesino";
				previousState = enemy.state;
			}
			else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN)
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				currentAnimation="Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		}
		else if(previousState==EnemyIAController.ENEMY_STATE.INFINITY_IDDLE)
		{
			// Each return to INFINITY_SPECIAL_MOVE restarts the attack clip, sets ThrowBlade and
			// refreshes timeSpecialMove from the clip length.
			if(enemy.state==EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE)
			{
				animationController["Ataque_Asesino"].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController["Ataque_Asesino"].length;
				setAction (ThrowBlade);
				animationController.CrossFade("Ataque_Asesino",0.2f);
				currentAnimation="Ataque_Asesino";
				previousState = enemy.state;
			}else if(enemy.state==EnemyIAController.ENEMY_STATE.STUN)
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small",0.2f);
				currentAnimation="Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		}
	}
	#endregion
}
