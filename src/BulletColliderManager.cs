/*
 * Damages every enemy in a sphere around the projectile, each at most once until Reset, and plays
 * a hit effect for each one. It then stops its particles, deactivates if deactivateOnHit is set
 * and raises HitEvent. A hit comes from trigger entry or from an outside HitAction call. The mask
 * built in Start limits which layers the overlap sees.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BulletColliderManager : MonoBehaviour
{
	[NonSerialized]
	public Damage damage;
	public PoolFX.FX_TYPE fxType;

	public bool deactivateOnHit = true;
	
	/// <summary>
	/// Because the event starts with an empty delegate, ApplyDamage can raise it without a null
	/// check.
	/// </summary>
	public event Action HitEvent = delegate {};
	
	private List<EnemyIAController> hittedEnemies = new List<EnemyIAController>();
	
	public bool HitSomething {
		get { return 0 < this.hittedEnemies.Count; }
	}
	
	public void Reset()
	{
		this.hittedEnemies.Clear();
	}

	private void Awake()
	{
		useGUILayout = false;
	}

	private int[] hittableLayers;
	private Collider[] objectsInRange;
	
	private PoolFX poolFX;
	private ParticleSystemManager particleManager;
	private int hittableLayersMask;
	private ParticleSystem particleSyst;
	
	private void Start()
	{
		hittableLayers = new int[]{
			LayerMask.NameToLayer("PotionTerrain"),
			LayerMask.NameToLayer("HitNormal"),
			LayerMask.NameToLayer("HitCritical"),
			LayerMask.NameToLayer("HitHalf"),
			LayerMask.NameToLayer("HitShield"),
			LayerMask.NameToLayer("CollisionDetector")
		};
		
		foreach(int layer in hittableLayers) {
			// Each layer index becomes one bit of the mask, and the & 31 keeps the shift within an
			// int's 32 bits.
			hittableLayersMask |= (1 << (layer & 31));
		}

		this.poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
		particleManager = GetComponent<ParticleSystemManager>();
	}

	void OnDestroy()
	{
		this.hittedEnemies.Clear();
		this.hittedEnemies = null;

		this.particleSyst = null;
		damage = null;
		HitEvent = null;
		hittableLayers = null;
		objectsInRange = null;
		poolFX = null;
		particleManager = null;
	}
	
	void OnTriggerEnter(Collider other)
	{
		ApplyDamage();
	}

	public void HitAction()
	{
		// Acts only if no enemy has been hit yet, and deactivates the object even when
		// deactivateOnHit is false.
		if (!HitSomething) {
			ApplyDamage();

			gameObject.SetActive (false);
		}
	}
	
	public void ApplyDamage()
	{
		// The radius stays 0.5 unless damage.radius exceeds 1: a radius of 0.8 still gives 0.5,
		// and a radius of 2 gives 2.
		float hitForce = 0.5f; 
		if (1.0f < this.damage.radius) {
			hitForce = this.damage.radius;
		}
		
		objectsInRange = Physics.OverlapSphere(transform.position, hitForce, hittableLayersMask);
		EnemyIAController enemyIA = null;
		foreach(Collider c in objectsInRange) {
			enemyIA = c.transform.root.GetComponent<EnemyIAController>();
			
			if(enemyIA != null && !this.hittedEnemies.Contains(enemyIA)) {

				FXHitEffect();

				this.hittedEnemies.Add(enemyIA);
				enemyIA.damageEnemy(damage);
			}
		}
		
		if(particleManager != null)
			particleManager.Stop ();

		if(deactivateOnHit) gameObject.SetActive(false);

		this.HitEvent();
	}

	private void FXHitEffect(){
		GameObject go = poolFX.Play(fxType, transform.position, true);
		if(go != null){
			particleSyst = go.GetComponent<ParticleSystem>();
			// Rewinds the pooled particle system so that a reused effect restarts from its
			// beginning.
			particleSyst.time = 0.0f;
		}
	}

	private enum ELayerType {TERRAIN, HIT};
	
	private bool IsSomethingToBeHitted(int layer)
	{
		foreach(int hitLayer in hittableLayers)
		{
			if(layer == hitLayer) return true;
		}
		
		return false;
	}
}
