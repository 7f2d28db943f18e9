using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tracks enemies inside the trigger sphere and strikes the last one added each time the attack
/// timer runs out.
/// </summary>
public class TowerAttack : MonoBehaviour {
	public List<GameObject> enemies = null;										// Keeps track of the current enemies in range
	public List<GameObject> enemiesSecundary = null;
	public GameObject attackedEnemy = null;
	public float timeBetweenAttacks = 3.0f;
	public float radiusAttack = 7.0f;

	public float ElapsedTime{
		get{return currentTime;}
	}

	protected float currentTime = 0;

	[SerializeField]
	public Damage damage;

	protected bool hasAttacked = false;

	protected EnemyIAController enemyIA = null;

	// Called when another object enters the trigger.
	public virtual void OnTriggerEnter(Collider collider)
	{
		// Checks the root's tag so a hit on any child collider of an enemy counts as that enemy.
		if(collider.transform.root.tag == "enemy")
		{
			AddEnemy(collider.transform.root.gameObject);
		}
	}
	 
	// Called when another object leaves the trigger.  This is the opposite of OnTriggerEnter().
	public virtual void OnTriggerExit(Collider collider)
	{
		if(collider.transform.root.tag == "enemy")
		{
			RemoveEnemy(collider.transform.root.gameObject);
		}
	}

	// Tells the tower to cease attacking a particular enemy since it is dead or out of range.
	public void EnemyDestroy(GameObject enemy)
	{
		RemoveEnemy(enemy);
	}
	 
	// Default attack process
	public virtual void AttackProcess(){
		// Setting this makes the next UpdateAction restart the timer from timeBetweenAttacks.
		hasAttacked = true;
		Attack();
	}

	public virtual void IdleProcess(){
		
	}

	// Place real attack logic here
	public virtual void Attack()
	{
		this.GetComponent<TowerAnimation>().attackedEnemy = attackedEnemy;
		enemyIA.damageEnemy(damage);
	}


	// Used to initialize variables value.
	private void Awake ()
	{
		useGUILayout = false;
	}

	// Used to initialize variables references.
	public virtual void Start ()
	{
		// The trigger sphere is sized from radiusAttack, so changing radiusAttack after Start does
		// not change the range.
		GetComponent<SphereCollider>().radius = radiusAttack;
		enemies = new List<GameObject>();
		attackedEnemy = null;
		enemyIA = null;
		// Starting at the full interval means the first strike waits one whole interval, e.g. 3
		// seconds.
		currentTime = timeBetweenAttacks;
		Init();
	}

	public virtual void Init(){}

	public virtual void ResetAttack (){

	}
	
	// Update is called once per frame
	public void Update ()
	{
		// Returns before any timer or list work, so nothing counts down while timeScale is zero.
		if(Time.timeScale == 0){					//Force immediate pause
			return;
		}
		UpdateAction();
	}

	// Place real update logic here
	public virtual void UpdateAction ()
	{
		// Reset attack timer
		if(hasAttacked)
		{
			// The reset runs in the frame after an attack, so the countdown starts one frame late.
			currentTime = timeBetweenAttacks;
			hasAttacked = false;	
		}

		// If there is still time left on the clock, decrease the time left
		if(currentTime > 0)
		{
			currentTime -= Time.deltaTime;			
			IdleProcess ();
		}
		
		else
		{
			// Drops a target that died or froze before striking, so a frozen enemy is never
			// struck.
			ClearDeadEnemy ();
			if(attackedEnemy != null)
			{
				ResetAttack (); 
				AttackProcess();
			}
		}

		// Runs every frame, not only when the timer expires, so the target is replaced as soon as
		// the current one is gone.
		ClearNullEnemies();
	}

	/// <summary>
	/// Clear null enemies list.
	/// </summary>
	protected virtual void ClearNullEnemies ()
	{
		var oldSize = enemies.Count;
		// Assumes every non-null, active entry has an EnemyIAController; one without it throws
		// here.
		enemies.RemoveAll (enemyGO => 
			enemyGO == null || 
				!enemyGO.activeSelf || enemyGO.GetComponent<EnemyIAController>().IsDeadDestroyedOrFrozen);
		// Only picks a new target when something was removed, so a live target is kept while the
		// list is unchanged.
		if(enemies.Count < oldSize)			//Si se ha detectado que alguno estaba vacio, actualizo el objetivo con el existente
		{
			UpdateAttackedEnemy();	
		}
	}

	/// <summary>
	/// Adds a new enemy to the Enemies list.
	/// </summary>
	/// <param name="newEnemy">New enemy.</param>
	protected virtual void AddEnemy(GameObject newEnemy)
	{
		// The same enemy can enter again through another child collider; this check keeps it
		// listed only once.
		if(!enemies.Contains(newEnemy))						//Evitamos añadir enemigos que ya estaban en la lista actual
		{
			enemies.Add(newEnemy);
			if(attackedEnemy == null){						//Si el objetivo no está establecido y estamos recibiendo un nuevo enemigo, establecemos el objetivo con ese nuevo enemigo
				UpdateAttackedEnemy();
			}
		}
	}

	/// <summary>
	/// Removes the dead enemy.
	/// </summary>
	/// <param name="deadEnemy">Dead enemy.</param>
	protected virtual void RemoveEnemy(GameObject deadEnemy)
	{

		if(enemies.Contains(deadEnemy))					//Comprobamos que el enemigo está en la lista
		{
			// Clears the target first so UpdateAttackedEnemy picks from the remaining list.
			if(attackedEnemy == deadEnemy)					//Si el enemigo fue el último atacado, limpiamos el objetivo antes de borrar a la víctima
			{
				attackedEnemy = null;
				enemyIA = null;
			}
			enemies.Remove(deadEnemy);
			ClearNullEnemies();
			UpdateAttackedEnemy();							//Actualizamos el objetivo tras eliminar el último
		}
	}

	/// <summary>
	/// Updates the attacked enemy.
	/// </summary>
	protected void UpdateAttackedEnemy(){
		if(enemies.Count > 0){
			// The newest enemy in range becomes the target, not the closest or the oldest.
			attackedEnemy = enemies[enemies.Count-1];				//Cogemos al último enemigo de la lista
			enemyIA = attackedEnemy.GetComponent<EnemyIAController>();
		}else{
			attackedEnemy = null;
			enemyIA = null;
		}
	}

	/// <summary>
	/// Clears the dead enemy if exists.
	/// </summary>
	protected void ClearDeadEnemy ()
	{
		if(enemyIA == null){
			return;
		}
		if(enemyIA.IsDeadDestroyedOrFrozen)
		{
			RemoveEnemy(attackedEnemy);	
		}
	}
}
