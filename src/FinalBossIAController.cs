/*
 * Drives a final boss that switches between a lich form and an armor form, each with its own
 * damage resistances, on top of the base enemy state machine. init queues the sit-phase wave
 * indexes, starts in lich form and begins the path half a second later. ChangeStateTo sends each
 * state to a handler and refuses most of them while the boss is dead, destroyed or frozen. Several
 * handlers register callbacks on the animation controller that run later, summoning waves through
 * the stage info, swapping forms or chaining into the next state. While sitting behind its shield,
 * the boss summons queued waves as WaveFinished reports each one cleared; once the queue is empty
 * it drops the shield and starts moving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FinalBossIAController : EnemyIAController {

	public GameObject lichMode, armorMode;
	public GameObject pathFinalBoss;
	public GameObject magicMissile;
	public Transform magicMissileRight, magicMissileLeft;
	
	[SerializeField]
	public EnemyIAController.DamageResistence resistencesLich;
	[SerializeField]
	public EnemyIAController.DamageResistence resistencesArmor;

	private GameObject actualModel;

	StageInfo findStageInfo;

	public int nextWaveToInvoke = 0;
	public int totalFireBalls = 0;

	public ParticleSystem[] invokeEffects;
	public ParticleSystem transformEffect;

	public GameObject[] lichBody;
	public GameObject[] armorBody;

	public int[] waveIndexs;
	/// <summary>
	/// Filled from waveIndexs in init; each INVOKE_SIT takes the next index, and an empty queue
	/// ends the sit phase.
	/// </summary>
	Queue<int> waveIndexSit;
	private void Awake () {
		this.useGUILayout = false;
	}
	
	public override void init()
	{
		waveIndexSit = new Queue<int>();
		for(int i = 0; i < waveIndexs.Length; i++)
			waveIndexSit.Enqueue(waveIndexs[i]);
		actualModel = lichMode;
		// Through the override below, this only records the path and wave 0; the actual path start
		// happens in StartPathBoss.
		InitPath(pathFinalBoss, 0);
		findStageInfo = GameObject.Find("StageInfo").GetComponent<StageInfo>();
		resistences = resistencesLich;
		StartCoroutine(StartPathBoss());
	}
	
	IEnumerator StartPathBoss()
	{
		yield return new WaitForSeconds(0.5f);
		StartPath(findStageInfo);
	}
	
	public override void ChangeStateTo(EnemyIAController.ENEMY_STATE newState) {
		// IDLE_SIT, INVOKE_SIT and DEAD are accepted even when the boss is dead, destroyed or
		// frozen, and any state not listed here is ignored.
		if(newState == EnemyIAController.ENEMY_STATE.CHANGE_MODEL && !IsDeadDestroyedOrFrozen)
		{			ChangeStateToChangeModel(newState);
		}
		else if(newState == EnemyIAController.ENEMY_STATE.INVOKE && !IsDeadDestroyedOrFrozen)
		{			ChangeStateToInvoke(newState);
		}
		else if(newState == EnemyIAController.ENEMY_STATE.THROW_MAGIC && !IsDeadDestroyedOrFrozen)
		{			ChangeStateToThrowMagic(newState);
		}
		else if(newState == EnemyIAController.ENEMY_STATE.MOVE_LICH && !IsDeadDestroyedOrFrozen)
		{			ChangeStateToMoveLich(newState);
		}
		else if(newState == EnemyIAController.ENEMY_STATE.MOVE_ARMOR && !IsDeadDestroyedOrFrozen)
		{			ChangeStateToMoveArmor(newState);
		}
		else if(newState == EnemyIAController.ENEMY_STATE.STUN_ARMOR && !IsDeadDestroyedOrFrozen)
		{			ChangeStateToStunArmor(newState);
		}
		else if(newState == EnemyIAController.ENEMY_STATE.STUN_LICH && !IsDeadDestroyedOrFrozen)
		{			ChangeStateToStunLich(newState);
		}
		else if(newState == EnemyIAController.ENEMY_STATE.STUN && !IsDeadDestroyedOrFrozen)
		{			ChangeStateToStun(newState);
		}
		else if(newState == EnemyIAController.ENEMY_STATE.FINISH_PATH && !IsDeadDestroyedOrFrozen)
		{			ChangeStateToFinishPath(newState);
		}
		else if(newState == EnemyIAController.ENEMY_STATE.IDLE_SIT)
		{	ChangeStateToIdleSit(newState);
		}
		else if(newState == EnemyIAController.ENEMY_STATE.INVOKE_SIT)
		{	ChangeStateToInvokeSit(newState);
		}
		else if(newState == EnemyIAController.ENEMY_STATE.DEAD)
		{	ChangeStateToDead(newState);
		}
	}

	public virtual void ChangeStateToIdleSit(EnemyIAController.ENEMY_STATE newState)
	{
		state = newState;
	}

	public virtual void ChangeStateToInvokeSit(EnemyIAController.ENEMY_STATE newState)
	{
		// The outer callback runs on a later animation event. It summons the next queued wave and
		// plays the summon effects, then registers a second callback that returns to IDLE_SIT.
		animationController.setAction(delegate(){
			stageInfo.currentWave = waveIndexSit.Dequeue();
			stageInfo.UpdateWave();
			stageInfo.GenerateIndexWave(stageInfo.currentWave);
			SoundPool.PlaySound("Invoke", SoundPool.SoundType.DEFAULT);
			for(int i = 0; i < invokeEffects.Length; i++)
				invokeEffects[i].Play();
			animationController.setAction(delegate(){
				ChangeStateTo(EnemyIAController.ENEMY_STATE.IDLE_SIT);
			});
		});
		state = newState;
	}

	public override void ChangeStateToFinishPath(EnemyIAController.ENEMY_STATE newState) {
		state = newState;
	}
	
	public virtual void ChangeStateToStunArmor(EnemyIAController.ENEMY_STATE newState) {
		state = newState;
	}
	
	public virtual void ChangeStateToStunLich(EnemyIAController.ENEMY_STATE newState) {
		state = newState;
	}
	
	public virtual void ChangeStateToChangeModel(EnemyIAController.ENEMY_STATE newState) {
		// The form swap happens inside the animation callback, so until it fires the boss stays in
		// CHANGE_MODEL with the old form's resistances. Lich body parts are moved to layer
		// FinalBoss when armor becomes active, and armor parts when lich becomes active.
		if(actualModel == lichMode)
		{
			animationController.setAction(delegate(){
				for(int i=0;i<lichBody.Length;i++)
					lichBody[i].layer = LayerMask.NameToLayer("FinalBoss");
				for(int i=0;i<armorBody.Length;i++)
					armorBody[i].layer = LayerMask.NameToLayer("Default");

				actualModel = armorMode;
				resistences = resistencesArmor;
				transformEffect.Play();
				((AnimationFinalBossController)animationController).ChangeToArmor();
				ChangeStateTo(EnemyIAController.ENEMY_STATE.MOVE_ARMOR);
			});			

		}
		else
		{
			animationController.setAction(delegate(){
				for(int i=0;i<lichBody.Length;i++)
					lichBody[i].layer = LayerMask.NameToLayer("Default");
				for(int i=0;i<armorBody.Length;i++)
					armorBody[i].layer = LayerMask.NameToLayer("FinalBoss");
			
				actualModel = lichMode;
				resistences = resistencesLich;
				transformEffect.Play();
				((AnimationFinalBossController)animationController).ChangeToLich();
				ChangeStateTo(EnemyIAController.ENEMY_STATE.MOVE_LICH);
			});
		}
		state = newState;
	}
	public virtual void ChangeStateToInvoke(EnemyIAController.ENEMY_STATE newState) {
		animationController.setAction(delegate(){
			// Summons the wave chosen earlier through SetNextWave, then returns to MOVE_LICH on
			// the following animation callback.
			stageInfo.currentWave = nextWaveToInvoke;
			stageInfo.UpdateWave();
			stageInfo.GenerateIndexWave(nextWaveToInvoke);
			for(int i = 0; i < invokeEffects.Length; i++)
				invokeEffects[i].Play();
			animationController.setAction(delegate(){
				ChangeStateTo(EnemyIAController.ENEMY_STATE.MOVE_LICH);
			});
		});

		state = newState;
	}
	
	public virtual void ChangeStateToThrowMagic(EnemyIAController.ENEMY_STATE newState) {
		state = newState;
	}
	
	public virtual void ChangeStateToMoveLich(EnemyIAController.ENEMY_STATE newState)
	{
		state = newState;
	}
	
	public virtual void ChangeStateToMoveArmor(EnemyIAController.ENEMY_STATE newState)
	{
		state = newState;
	}
	
	/// <summary>
	/// Stops the first sound bag only and changes no state.
	/// </summary>
	public override void ChangeStateToHit(EnemyIAController.ENEMY_STATE newState) {
		soundController.StopBag(0);
	}
	
	public override void ChangeStateToStun(EnemyIAController.ENEMY_STATE newState) {
		// A stun only interrupts one of the two move states; from any other state the call does
		// nothing.
		if(state == EnemyIAController.ENEMY_STATE.MOVE_LICH || state == EnemyIAController.ENEMY_STATE.MOVE_ARMOR) {
			soundController.StopBag(0);
			// The move state is stacked so EvaluateStunned returns to it when the stun ends.
			AddChangeState(state);
			state = newState;
		}
	}

	public override void ChangeStateToDead(EnemyIAController.ENEMY_STATE newState) {
		soundController.StopBag(0);
		if(actualModel == armorMode)
		{
			soundController.Play(1, 0);
			deadPSArmor.Play();
		}
		else
		{
			soundController.Play(1, 1);
			deadPSLich.Play();
		}
		Collider[] colliders = GetComponentsInChildren<Collider>();
		// Every child collider except one named FatalityHielo is disabled, so only that one stays
		// enabled on the dead boss.
		for(int i=0;i<colliders.Length;i++)
			if(!Utils.SafeCompare(colliders[i].name, "FatalityHielo"))
				colliders[i].enabled = false;
		state = newState;
		StartCoroutine(WaitForDestroy(3f));
	}
	
	IEnumerator WaitChangeModel()
	{
		yield return new WaitForSeconds(1f);
		ChangeStateTo(EnemyIAController.ENEMY_STATE.MOVE_LICH);
	}
	
	IEnumerator WaitSpecialAnimation()
	{
		float time = 1f;
		// Throwing magic waits one second per fireball plus one, so totalFireBalls of 3 gives a
		// 4-second wait; every other state waits 1 second.
		if(state == EnemyIAController.ENEMY_STATE.THROW_MAGIC)
			time=totalFireBalls+1;
		yield return new WaitForSeconds(time);
		if(actualModel == lichMode)
			ChangeStateTo(EnemyIAController.ENEMY_STATE.MOVE_LICH);
		else
			ChangeStateTo(EnemyIAController.ENEMY_STATE.MOVE_ARMOR);
	}

	public void WaveFinished()
	{
		if(state == EnemyIAController.ENEMY_STATE.IDLE_SIT)
		{
			if(waveIndexSit.Count > 0)
				ChangeStateTo(EnemyIAController.ENEMY_STATE.INVOKE_SIT);
			else
			{
				// With no sit waves left, the shield is turned off, so damageEnemy stops
				// discarding hits.
				shieldProtectActivate = false;
				shieldCollider.enabled = false;
				pSystemShield.Stop();
				ChangeStateTo(EnemyIAController.ENEMY_STATE.MOVE_LICH);
			}
		}
	}
	public override void InitPath(GameObject p, int n)
	{
		path = p;
		wave = n;
	}
	
	
	
	/// <summary>
	/// After the delay, plays the fatality effect when a pool is set, then tells the level
	/// controller that the level is won; activeFX is not read.
	/// </summary>
	public override IEnumerator WaitForDestroy(float time, bool activeFX = true)
	{
		yield return new WaitForSeconds(time);
		if(poolFX != null)
		{
			poolFX.Play (PoolFX.FX_TYPE.FATALITY_DEAD, transform.position);
		}
		LevelController.GetInstance().WinLevel();
	}

	public void SetNextWave(int n){
		nextWaveToInvoke = n;
	}
	
	public void SetTotalFireBall(int n){
		totalFireBalls = n;
	}

	public override void damageEnemy(Damage d)
	{
		if(!shieldProtectActivate)
			base.damageEnemy(d);
	}
	/// <summary>
	/// Stun damage uses the stun resistance and is doubled on a critical hit. A hit stuns when the
	/// result is at least half the raw damage: a raw 40 gives a threshold of 20 by integer
	/// division. An already stunned boss gains the full effect time, while a fresh stun starts at
	/// half of it, and both happen only while the boss is moving.
	/// </summary>
	public override void damageStun(Damage d)
	{
		int actualDamage = calculateDamageWithResistence(d, resistences.stun);
		if(d.IsCriticalHit())
			actualDamage+=actualDamage;
		health -= actualDamage;
		lifeBar.SetLifeBar(health, initHealth);
		if(health > 0 )
		{
			if(d.damage/2 <= actualDamage)
			{
				if(state == ENEMY_STATE.MOVE_LICH || state == ENEMY_STATE.MOVE_ARMOR)
				{
					if(enemyStunned)
						timeStunned += d.timeTotalEffect;
					else
					{
						enemyStunned = true;
						timeStunned = d.timeTotalEffect/2;
						ChangeStateTo(ENEMY_STATE.STUN);
						goStunFX = poolFX.Play (PoolFX.FX_TYPE.STUN_EFFECT, transform.position, false);
					}
				}
			}
			// The final argument is false while the boss survives; the killing hit uses the
			// default value instead.
			calculateDamagePoster(d, actualDamage, false);
		}
		else
		{
			calculateDamagePoster(d, actualDamage);			
		}
	}

	public Collider shieldCollider;
	public ParticleSystem pSystemShield;
	/// <summary>
	/// Starts true, so ordinary damage is ignored until every sit wave has been cleared.
	/// </summary>
	public bool shieldProtectActivate = true;
	public ParticleSystem deadPSLich, deadPSArmor;
}
