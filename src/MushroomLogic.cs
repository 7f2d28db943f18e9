/*
 * Runs a poison mushroom tower. It grows in from near-zero scale and keeps a list of enemies
 * inside its sphere trigger. Every half second it checks whether it can spray them: trigger
 * callbacks add and remove enemies, and the half-second tick prunes dead or frozen ones and counts
 * the recharge. Each spray is a coroutine that animates, plays an effect and poisons every enemy
 * in the list. After totalAttakcs sprays, the mushroom shrinks away, re-enables the base element's
 * collider and destroys its parent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MushroomLogic : MonoBehaviour 
{
	//*********************************		PUBLIC		********************************
	public float radiousDamage = 3.0f;
	/// <summary>
	/// Counted in steps of timeCostumUpdate, so a value of 5.0 takes ten ticks of 0.5 seconds.
	/// </summary>
	public float timeToRecharge = 5.0f;
	public float currentRecharge = 0.0f;
	public int totalAttakcs = 2; //Veces que lanza el veneno
	public float timeFade = 1.5f;
	public bool readyAttack = true;
	public bool enemyDetected = false;
	
	public Damage damagePoison;
	public PoolFX.FX_TYPE typeEffect;
	public Animation animationMushroom;
	
	public List<EnemyIAController> enemies;
	
	//*********************************		PRIVATE		********************************	
	private List<EnemyIAController> enemiesBackup;
	private PoolFX poolFX;
	
	private int currentAttack = 0;
	
	//Crecimiento
	private bool faceInFlag = false;
	private bool faceOutFlag = false;
	/// <summary>
	/// The grow-in and the fade-out share this timer, so it is reset after growing and the fade-out
	/// starts from full size.
	/// </summary>
	private float currentTimeFade = 0.0f;
	
	private float timeCostumUpdate = 0.5f;

	private void Awake()
	{
		useGUILayout = false;
	}
	
	IEnumerator Start() 
	{		
		GetComponent<SphereCollider>().radius = radiousDamage;		
		
		if(GameObject.Find("PoolFX") != null){
			poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
		}
		
		damagePoison.type = Damage.TYPE.POISON;
		
		enemies = new List<EnemyIAController>(6);
		enemiesBackup = new List<EnemyIAController>(6);
		
		// Attack sits on a higher layer than fade and idle, so it overrides them while it plays.
		animationMushroom["Fade_Seta"].layer = 1;
		animationMushroom["Iddle_Seta"].layer = 1;
		animationMushroom["Attack_Seta"].layer = 2;
		
		//Modo aparece de poco a poco		
		faceInFlag = true;
		transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		animationMushroom.Play("Fade_Seta");
		
		while(true)
		{
			yield return new WaitForSeconds(timeCostumUpdate);
			CostumUpdate();
		}
	}
	
	void Update()
	{
		if(faceInFlag){
			currentTimeFade += Time.deltaTime;
			if(currentTimeFade >= timeFade){
				transform.localScale = new Vector3(1, 1, 1);
				faceInFlag = false;
				animationMushroom.CrossFade("Iddle_Seta", 0.2f);
				currentTimeFade = 0f;
			}
			else{
				// Scale grows linearly with elapsed time: with timeFade 1.5, the scale after 0.75
				// seconds is 0.5.
				Vector3 newScale = new Vector3(currentTimeFade/timeFade, currentTimeFade/timeFade, currentTimeFade/timeFade);
				transform.localScale = newScale;
			}
		}
		
		if(faceOutFlag){
			currentTimeFade += Time.deltaTime;
			if(currentTimeFade >= timeFade){
				transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
				faceOutFlag = false;
				StartCoroutine(DestroyThis(0.2f));
			}
			else{
				Vector3 newScale = new Vector3(1f - currentTimeFade/timeFade, 1f - currentTimeFade/timeFade, 1f - currentTimeFade/timeFade);
				transform.localScale = newScale;
			}
		}
	}
	
	private void CostumUpdate()
	{		
		if(readyAttack && enemyDetected){
			if(currentAttack < totalAttakcs){
				// currentAttack is counted when the coroutine starts, so it already equals
				// totalAttakcs while the last spray is running.
				StartCoroutine(Attack());
				currentAttack++;
				readyAttack = false;
			}
		}
		else if(readyAttack == false || enemyDetected == false){
			if(readyAttack == false){
				//Contador para recargar
				currentRecharge += timeCostumUpdate;
				if(currentRecharge >= timeToRecharge){
					readyAttack = true;
					currentRecharge = 0.0f;
				}
			}	
		}
		
		// The list is rebuilt through a second list rather than changed during enumeration. An
		// enemy stays only if it is non-null, active and not dead, destroyed or frozen.
		enemiesBackup.Clear();
		foreach(EnemyIAController currentEnemy in enemies) {
			if(currentEnemy != null && currentEnemy.gameObject.activeSelf && currentEnemy.IsDeadDestroyedOrFrozen == false)
				enemiesBackup.Add(currentEnemy);
		}
				
		if(enemiesBackup.Count == 0){
			enemyDetected = false;
		}		
		
		enemies.Clear();
		enemies.AddRange(enemiesBackup);	
	}
	
	IEnumerator Attack()
	{
		if(enemies.Count == 0) yield break;
		
		if(IsThereSomeEnemyToAttack()){
			animationMushroom.CrossFade("Attack_Seta",0.2f);
			
			yield return new WaitForSeconds(0.5f);
			
			if(poolFX != null) poolFX.Play(typeEffect, transform.position, true);
			
			yield return new WaitForSeconds(0.5f);			
			
			// Dead enemies are collected and removed after the loop, because removing them from
			// enemies inside the foreach would throw.
			List<EnemyIAController> removeList = new List<EnemyIAController>();
			foreach(EnemyIAController enemyIA in enemies)
			{
				if(enemyIA != null)
				{
					enemyIA.damageEnemy(damagePoison);
					if(enemyIA.IsDead) removeList.Add(enemyIA);
				}
			}
			foreach(EnemyIAController enemyIA  in removeList) {
				ModifyEnemyInList(enemyIA, false);
			}
			
			
			if(currentAttack >= totalAttakcs)
			{
				// On the final spray, the base slot's collider is enabled again and the shrink
				// starts.
				if(transform.parent.GetComponent<StrategicObject>().baseElement != null) {
					transform.parent.GetComponent<StrategicObject>().baseElement.GetComponent<BoxCollider>().enabled = true;
				}
				faceOutFlag = true;
			}
		}
	}
	
	private bool IsThereSomeEnemyToAttack()
	{
		foreach(EnemyIAController enemyIA in enemies)
		{
			if(enemyIA != null)			
				return true;
		}
		return false;
	}
	
	void OnTriggerEnter(Collider other) 
	{
		// The enemy is looked up on the collider's root, so a hit on any child collider counts as
		// that enemy.
		EnemyIAController currentEnemyDetected = other.transform.root.GetComponent<EnemyIAController>();
		if(currentEnemyDetected != null) ModifyEnemyInList(currentEnemyDetected, true);
	}
	
	void OnTriggerExit(Collider other) 
	{
		EnemyIAController currentEnemyDetected = other.transform.root.GetComponent<EnemyIAController>();
		ModifyEnemyInList(currentEnemyDetected, false);
	}
	
	IEnumerator DestroyThis(float t)
	{
		yield return new WaitForSeconds(t);
		if(transform.parent.GetComponent<StrategicObject>().baseElement != null) {
			transform.parent.GetComponent<StrategicObject>().baseElement.GetComponent<BoxCollider>().enabled = true;
		}
		// Destroys the parent, which removes the whole tower and not just this component's object.
		Destroy(transform.parent.gameObject);	
	}
	
	private void ModifyEnemyInList(EnemyIAController currentEnemyDetected, bool addElement)
	{
		lock(enemies) 
		{
			// Removing clears enemyDetected once the list is empty. Adding skips duplicates, so an
			// enemy with several colliders is listed only once.
			if(!addElement) {// Hemos detectado un enemigo que hemos perdido de vista
					if(enemies.Contains(currentEnemyDetected)){
					enemies.Remove(currentEnemyDetected);
					if(enemies.Count == 0){ // Ya no nos quedan enemigos por detectar
						enemyDetected = false;
					}
				}
			}
			else {
				if(!enemies.Contains(currentEnemyDetected)) {
					enemies.Add(currentEnemyDetected);
					if(!enemyDetected)	 { //Hemos detectado un enemigo
						enemyDetected = true;
					}
				}
			}
		}
	}
	
}
