/*
 * Drives an enemy along a spline path, and each physics step picks the movement from the enemy
 * AI's state. SetPath stores the path root and stage info, gets the first rail from PathLogic into
 * pathEnemyInfo, and starts CostumUpdate. CostumUpdate asks StageInfo every detectEnemyFrontStep
 * seconds to track enemies ahead. WaitEnemyInFront puts this enemy into WAIT_FRONT_ENEMY behind
 * another one and remembers the state to resume. WaitRutine then polls until that enemy is far
 * enough ahead. ChangeWP applies the exit state of a section's finish waypoint, sometimes deferred
 * until a spline point is reached, and asks PathLogic for the next section.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoveEnemyController : MonoBehaviour {
	
	
	protected EnemyIAController				enemyIA;
	protected EnemyIAController.ENEMY_STATE previousState;
	protected Transform 					transformEnemy;
	protected GameObject					pathRoot;
	/// <summary>
	/// The rail's waypoints from PathLogic, handed back to GetNewWP when a section ends.
	/// </summary>
	public Transform[]						childs;
	/// <summary>
	/// The last speed given to MoveOnPath; it is 0 in every state where the enemy stands still.
	/// </summary>
	protected float 						speed;
	
	/// <summary>
	/// The enemy that blocks this one; null ends the wait at the next poll.
	/// </summary>
	public MoveEnemyController				waitEnemy;
	
	public float 							speedMoving 	= 1;
	public float 							speedRun 	 	= 1;
	private StageInfo						stageInfo;
	public Vector3					 		rail 			= Vector3.zero;
	/// <summary>
	/// A world distance; DetectMoveWaitEnemy divides it by the blocker's wpDistance, so 3 over 6
	/// gives a threshold of 0.5 in path units.
	/// </summary>
	public float							distanceFront 	= 3;
	public float 							detectEnemyFrontStep = 0.15f;//Time of iteration the detection front enemy
	/// <summary>
	/// Speed multiplier for the moving states: 1 is normal and 0.5 while frozen halves the speed.
	/// </summary>
	public float							offsetFrozen	= 1.0f;
	
	public	Collider						collisionDetector;
	protected GameObject					characterObject;
	
	/// <summary>
	/// The state resumed when the wait for a front enemy ends.
	/// </summary>
	protected EnemyIAController.ENEMY_STATE backWaitState = EnemyIAController.ENEMY_STATE.MOVING_IN_LINE;
	
	/// <summary>
	/// Set by ChangeWP when an exit state must wait until the enemy reaches the target spline
	/// point; changeWPState holds that pending state, with STOP meaning none.
	/// </summary>
	protected bool							waitMoveForChangeWP;
	protected EnemyIAController.ENEMY_STATE	changeWPState;
	/// <summary>
	/// The last MOVING or MOVING_IN_LINE exit state, resumed after a wait that began while the
	/// enemy was hit.
	/// </summary>
	protected EnemyIAController.ENEMY_STATE	lastWPState = EnemyIAController.ENEMY_STATE.MOVING_IN_LINE;
	
	
	public float 							timeToWaitEnemy = 2;	
	[SerializeField]
	public StageInfo.PathEnemyInfo 			pathEnemyInfo = new StageInfo.PathEnemyInfo();
	[SerializeField]
	public EasingType 					easingType = EasingType.Quadratic;
		
	protected virtual void Awake()
	{
		useGUILayout = false;
		
		enemyIA  		= GetComponent<EnemyIAController>();
		transformEnemy 	= GetComponent<Transform>();
		// Looked up by name once; every state that faces the player needs this object to exist.
		characterObject = GameObject.Find("Character");
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	public virtual void SetPath( GameObject t , StageInfo s)
	{
		pathRoot 	= t;		
		stageInfo 	= s;
		//get the childs
		childs 		= pathRoot.GetComponent<PathLogic>().GiveMeFirstRail(ref pathEnemyInfo);

		// The tracking loop starts only here, so no front-enemy detection happens before a path is
		// set.
		StartCoroutine(CostumUpdate());
	}
	
	public virtual void ChangeRail()
	{
		childs 		= pathRoot.GetComponent<PathLogic>().ChangeRail(ref pathEnemyInfo);
	}
	public virtual void ChangeRail(float f)
	{
		childs 		= pathRoot.GetComponent<PathLogic>().ChangeRail(ref pathEnemyInfo, f);
	}
	
	public virtual void ActivateFrozen()
	{
		offsetFrozen = 0.5f;
	}
	
	public virtual void DesactivateFrozen()
	{
		 offsetFrozen = 1.0f;
	}
	
	public virtual void ActivateEnemy()
	{
		// The true argument includes inactive colliders, so colliders disabled during a previous
		// death are found and turned back on.
		Collider[] cs = GetComponentsInChildren<Collider>(true);
		DesactivateFrozen();
		collisionDetector.gameObject.SetActive(true);
		
		waitEnemy 		 	= null;  
		
		for(int i = 0; i < cs.Length; i++)
		{
			// The FatalityHielo collider is left alone here and in the DEAD state.
			if(cs[i].name != "FatalityHielo")
			{
				cs[i].enabled = true;				
				// Every child under the CriticalHead and Shield colliders is destroyed. Destroy
				// takes effect after the frame, so the loop over the transform is not disturbed.
				if (cs[i].name == "CriticalHead" || cs[i].name == "Shield")//al ultimo eliminar los hijos de la cabeza
				{
					foreach(Transform ffx in cs[i].transform)
					{
						Destroy(ffx.gameObject);
					}
				}
			}
		}
		
		previousState 	 	= EnemyIAController.ENEMY_STATE.STOP;
	}
	
	//Metodo que llama el enemigo de delante
	public virtual void WaitEnemyInFront(MoveEnemyController me)
	{
		// An enemy that is already waiting is ignored, so backWaitState is never overwritten with
		// WAIT_FRONT_ENEMY.
		if (enemyIA.state != EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY )
		{
			// While hit, the current state is not used; the last moving exit state recorded by
			// ChangeWP is resumed instead.
			if(enemyIA.IsHitted || enemyIA.IsCriticalHitted)
			{
				backWaitState = lastWPState; // <= dejo la ultima fuera del wp
			}
			else
			{			
				backWaitState = enemyIA.state;
			}
			
			enemyIA.ChangeStateTo(EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY);
			waitEnemy  = me ;
		}

	}
	
	//Funcion que llama el Enemy cuando esta delante
	public virtual void WaitRutine()
	{
		// Unity cannot start a coroutine on an inactive object, so polling stops while the enemy
		// is disabled.
		if(gameObject.activeSelf)       
			StartCoroutine(DetectMoveWaitEnemy());
	}
	
	protected virtual IEnumerator DetectMoveWaitEnemy()
	{
		yield return  new WaitForSeconds (timeToWaitEnemy);
		//if it is still in stun no is looking for, calls the rutine again
		if (enemyIA.state == EnemyIAController.ENEMY_STATE.STUN) 
		{
			if(gameObject.activeSelf)       
				StartCoroutine(DetectMoveWaitEnemy()); 
		}
		else if (waitEnemy != null )
		{
			// The wait ends once the blocker is no longer within the threshold ahead on the path;
			// otherwise polling continues.
			if (!pathEnemyInfo.IsInFront(waitEnemy.pathEnemyInfo, distanceFront/waitEnemy.pathEnemyInfo.wpDistance))
			{
				enemyIA.ChangeStateTo(backWaitState);
			}
			else
			{
				if(gameObject.activeSelf)       
					StartCoroutine(DetectMoveWaitEnemy());
			}
		}
		else
		{
			// With no blocker left, the saved state is resumed right after the first wait.
			enemyIA.ChangeStateTo(backWaitState);
		}
	}
	protected IEnumerator CostumUpdate()
	{
		// Runs until the GameObject is deactivated or destroyed, which stops its coroutines.
		while(true)
		{		
			if(pathRoot!= null && collisionDetector != null)
			{
				stageInfo.TrackMoveEnemyAlternative(this, distanceFront , pathEnemyInfo, enemyIA.state);			
			}
			yield return new WaitForSeconds(detectEnemyFrontStep);
		}		
	}
	
	void FixedUpdate()
	{

		// Nothing moves before SetPath has assigned a path.
		if(pathRoot != null)
		{
			calculateMove();	
		}
		
	}
	
	public bool InIgnoreState()
	{
		// These are the two exit states that ChangeWP defers until the enemy reaches its target
		// point.
		return enemyIA.state == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE || enemyIA.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE;
	}
	
	public virtual void calculateMove()
	{
		Quaternion newRotation  = transformEnemy.rotation;
		Vector3 posCurrent 		= transformEnemy.position;
		
		// newPos starts at the current position, so states not handled below, such as STOP, keep
		// the enemy in place.
		Vector3 newPos			= posCurrent;
		
		if(enemyIA.state == EnemyIAController.ENEMY_STATE.NO_INIT)
		{
			//waiting for...
			speed 	= 0;
			newPos	= transformEnemy.position;			
		}
		else if (enemyIA.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
		{			
			speed	= speedMoving*offsetFrozen;
			// MoveOnPath advances pathEnemyInfo.step through ref and writes the path-facing
			// rotation into newRotation.
			newPos 	= Spline.MoveOnPath(pathEnemyInfo.miniPath, 
			                            posCurrent, 
			                            ref pathEnemyInfo.step,
			                            ref newRotation,
			                            speed,
			                            100,
			                            easingType,
			                            true, 
			                            true);	
			// Zeroing x and z leaves only a turn about the vertical axis, so the enemy never
			// pitches or rolls.
			newRotation.x = 0;
			newRotation.z = 0;
			// At a 0.02 s fixed step the factor is 0.2, so each step closes 20% of the remaining
			// turn.
			transformEnemy.rotation =  Quaternion.Slerp(transformEnemy.rotation, newRotation, Time.fixedDeltaTime*10);
			
			// A pending exit state is applied within 0.2 units of the target: miniPath[1] when the
			// section has no finish waypoint, otherwise miniPath[0].
			if (waitMoveForChangeWP)
			{
				Vector3 target = Vector3.zero;
				if (pathEnemyInfo.wpFinish == null)
				{
					target = pathEnemyInfo.miniPath[1].transform.position;
				}
				else
				{
					target = pathEnemyInfo.miniPath[0].transform.position;
				}
				if (Vector3.Distance(target, transformEnemy.position) < 0.2f)
				{
					enemyIA.ChangeStateTo(changeWPState);
					waitMoveForChangeWP = false;
					changeWPState = EnemyIAController.ENEMY_STATE.STOP;
				}
			}
		}
		
		else if(enemyIA.state == EnemyIAController.ENEMY_STATE.DEAD)
		{
			//desactivamos los collider del cuerpo menos el que siguen con los fatality
			//si no es hijo esto no funciona
			Collider[] cs = GetComponentsInChildren<Collider>();
			for(int i = 0; i < cs.Length; i++)
			{
				if(cs[i].name != "FatalityHielo")
				{
					cs[i].enabled = false;
				}
			}
			collisionDetector.gameObject.SetActive(false);
			
			speed	= 0;
			newPos = transformEnemy.position;				
		}
		else if (enemyIA.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
		{
			speed	= 0;
			newPos = transformEnemy.position;			
		}
		else if (enemyIA.state == EnemyIAController.ENEMY_STATE.HIT)
		{
			speed = 0;
			newPos = transformEnemy.position;
		}
		else if(enemyIA.state == EnemyIAController.ENEMY_STATE.HIT_CRITICAL)
		{
			speed = 0;
			newPos = transformEnemy.position;				
		}
		else if (enemyIA.state == EnemyIAController.ENEMY_STATE.DESTROY)
		{
			collisionDetector.gameObject.SetActive(false);
			speed = 0;
			newPos = transformEnemy.position;	
		}
		else if (enemyIA.state == EnemyIAController.ENEMY_STATE.MOVING)
		{
			speed 	= speedMoving*offsetFrozen;
			newPos 	= Spline.MoveOnPath(pathEnemyInfo.miniPath, 
			                            posCurrent, 
			                            ref pathEnemyInfo.step,
			                            ref newRotation,
			                            speed,
			                            100,
			                            easingType,
			                            true, 
			                            true);
			newRotation.x = 0;
			newRotation.z = 0;
			transformEnemy.rotation =  Quaternion.Slerp(transformEnemy.rotation, newRotation, Time.fixedDeltaTime*10);
			
			if (waitMoveForChangeWP)
			{
				Vector3 target = Vector3.zero;
				if (pathEnemyInfo.wpFinish == null)
				{
					target = pathEnemyInfo.miniPath[1].transform.position;
				}
				else
				{
					target = pathEnemyInfo.miniPath[0].transform.position;
				}
				if (Vector3.Distance(target, transformEnemy.position) < 0.2f)
				{
					enemyIA.ChangeStateTo(changeWPState);
					waitMoveForChangeWP = false;
					changeWPState = EnemyIAController.ENEMY_STATE.STOP;
				}
			}
		}
		else if (enemyIA.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
		{
			speed = 0;
			newPos = transformEnemy.position;
			//que mire todo el rato al jugador
			Vector3 direction = characterObject.transform.position - posCurrent;
			// The enemy turns toward the character with factor fixedDeltaTime times 5, which is
			// 10% of the gap per 0.02 s step.
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, direction, Time.fixedDeltaTime*5);
		}
		else if (enemyIA.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
		{
			speed = 0;
			newPos = transformEnemy.position;
		}
		else if(enemyIA.state == EnemyIAController.ENEMY_STATE.COVER_MOVE)
		{
			speed = 0;
			newPos = transformEnemy.position;
			Vector3 direction = characterObject.transform.position - posCurrent;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, direction, Time.fixedDeltaTime*5);
		}
		else if(enemyIA.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE)
		{
			speed = 0;
			newPos = transformEnemy.position;			
			Vector3 direction = characterObject.transform.position - posCurrent;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, direction, Time.fixedDeltaTime*5);
		}
		else if(enemyIA.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
		{
			speed = 0;
			newPos = transformEnemy.position;
			Vector3 direction = characterObject.transform.position - posCurrent;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, direction, Time.fixedDeltaTime*5);
		}
		else if(enemyIA.state == EnemyIAController.ENEMY_STATE.FROZEN_DEAD)
		{
			collisionDetector.gameObject.SetActive(false);
			speed = 0;
			newPos = transformEnemy.position;
		}
		else if(enemyIA.state == EnemyIAController.ENEMY_STATE.STUN)
		{
			speed = 0;
			newPos = transformEnemy.position;
		}
		else if(enemyIA.state == EnemyIAController.ENEMY_STATE.INFINITY_IDDLE)
		{
			speed = 0;
			newPos = transformEnemy.position;			
			Vector3 direction = characterObject.transform.position - posCurrent;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, direction, Time.fixedDeltaTime*5);
		}
		else if(enemyIA.state == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE)
		{
			speed = 0;
			newPos = transformEnemy.position;
			Vector3 direction = characterObject.transform.position - posCurrent;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, direction, Time.fixedDeltaTime*5);
		}
		else if(enemyIA.state == EnemyIAController.ENEMY_STATE.MOVE_LICH)
		{	
			// This moves like MOVING, but without the check for a deferred waypoint state.
			speed 	= speedMoving*offsetFrozen;
			newPos 	= Spline.MoveOnPath(pathEnemyInfo.miniPath, 
			                            posCurrent, 
			                            ref pathEnemyInfo.step,
			                            ref newRotation,
			                            speed,
			                            100,
			                            easingType,
			                            true, 
			                            true);
			newRotation.x = 0;
			newRotation.z = 0;
			transformEnemy.rotation =  Quaternion.Slerp(transformEnemy.rotation, newRotation, Time.fixedDeltaTime*10);
		}
		else if(enemyIA.state == EnemyIAController.ENEMY_STATE.MOVE_ARMOR)
		{	
			speed 	= speedMoving*offsetFrozen;
			newPos 	= Spline.MoveOnPath(pathEnemyInfo.miniPath, 
			                            posCurrent, 
			                            ref pathEnemyInfo.step,
			                            ref newRotation,
			                            speed,
			                            100,
			                            easingType,
			                            true, 
			                            true);
			newRotation.x = 0;
			newRotation.z = 0;
			transformEnemy.rotation =  Quaternion.Slerp(transformEnemy.rotation, newRotation, Time.fixedDeltaTime*10);
		}
		//tal cual el de BossTentaculo
		else if(enemyIA.state == EnemyIAController.ENEMY_STATE.CHANGE_MODEL)
		{
			speed = 0;
			newPos = transformEnemy.position;			
			Vector3 direction = characterObject.transform.position - posCurrent;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, direction, Time.fixedDeltaTime*5);
		}
		else if (enemyIA.state == EnemyIAController.ENEMY_STATE.INVOKE)
		{
			speed = 0;
			newPos = transformEnemy.position;			
			Vector3 direction = characterObject.transform.position - posCurrent;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, direction, Time.fixedDeltaTime*5);
		}
		else if (enemyIA.state == EnemyIAController.ENEMY_STATE.THROW_MAGIC)
		{
			speed = 0;
			newPos = transformEnemy.position;			
			Vector3 direction = characterObject.transform.position - posCurrent;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, direction, Time.fixedDeltaTime*5);
		}
		// Every branch ends here; the stationary states write back the same position.
		transformEnemy.position = newPos;
	}
	
	public virtual void ChangeWP( WayPointLogic wpNew)
	{
		// Only the current section's finish waypoint counts, and only while the enemy is not dead,
		// destroyed or frozen dead.
		if (wpNew.gameObject == pathEnemyInfo.wpFinish && enemyIA.state != EnemyIAController.ENEMY_STATE.DEAD && enemyIA.state != EnemyIAController.ENEMY_STATE.DESTROY && enemyIA.state != EnemyIAController.ENEMY_STATE.FROZEN_DEAD)
		{
			// These two states are queued and take effect only once a moving state brings the
			// enemy near its target point in calculateMove.
			if (wpNew.exitState == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE || wpNew.exitState == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
			{
				waitMoveForChangeWP = true;
				changeWPState = wpNew.exitState;
			}
			else if (wpNew.exitState != EnemyIAController.ENEMY_STATE.NO_INIT)
			{
				if (wpNew.exitState == EnemyIAController.ENEMY_STATE.MOVING || 
					wpNew.exitState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
				{
					// Only movement states are recorded, so an enemy that was hit while waiting
					// resumes moving.
					lastWPState = wpNew.exitState; // <= dejo la ultima fuera del wp
				}
				
				enemyIA.ChangeStateTo(wpNew.exitState);
			}
			//sea lo que sea de update, hay que cambiar de seccion
			pathRoot.GetComponent<PathLogic>().GetNewWP(ref pathEnemyInfo, childs);
		}
	}
	
	
}
