/*
 * Keeps a static pool of effect instances per prefab in effectList, indexed by FX_TYPE and
 * parented under the first child transform. Play fetches an instance through SearchFX, which
 * creates new copies until maxFXPerType copies of that prefab name exist and afterwards reuses an
 * inactive one. Play then positions it, starts its FX component and hides it again when its
 * particles end or after a given time. Start must run before any Play call, since it builds the
 * static tables.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolFX : MonoBehaviour {

	/// <summary>
	/// Each value is used as an index into effectList, so the array must list prefabs in this
	/// order.
	/// </summary>
	public enum FX_TYPE {
		FATALITY_DEAD, FATALITY_ELECTRIC, SMOKE_ELECTRIC,
		FATALITY_FIRE, SMOKE_FIRE,
		FATALITY_ICE, SKULL_EXPLODE_SMALL,
		STUN_EFFECT, EXPLODE_EXPLOSION, 
		FIRE_EXPLODE, ICE_EXPLODE, ELECTRIC_EXPLODE, HEALTH_EXPLODE, MUSHROOM_SMOKE, 
		STUN_EXPLODE, POISON_HIT, POISON_EXPLODE, GROUND_ELECTRIC, INVOKE_ONE, LIFE_STEAL_HIT,
	};

	public GameObject[] effectList;
	/// <summary>
	/// The static fields are shared by every PoolFX instance and are cleared in OnDestroy.
	/// </summary>
	private static GameObject[] staticEffectList;
	private static Transform cache;
	
	/// <summary>
	/// Counts instances created by SearchFX, keyed by prefab name, so types sharing a prefab name
	/// share one count.
	/// </summary>
	private static Dictionary<string, int> fxCounters;
	/// <summary>
	/// Lists particle systems by type for StopAll; only instances created by SearchFX are added.
	/// </summary>
	private static Dictionary <FX_TYPE, List<ParticleSystem>> particlesTable;
	
	public int maxFXPerType = 10;

	void Awake(){
		useGUILayout = false;
	}

	/// <summary>
	/// Copies effectList into the static array, then creates one inactive instance of each prefab
	/// under the cache. These are not counted in fxCounters, though their "(Clone)" names make them
	/// reusable once a type is full.
	/// </summary>
	void Start () {
		fxCounters = new Dictionary<string, int>();
		
		cache = transform.GetChild(0);
		staticEffectList = new GameObject[effectList.Length];
		for(int i=0; i < effectList.Length; i++){
			staticEffectList[i] = effectList[i];
		}

		particlesTable = new Dictionary<FX_TYPE, List<ParticleSystem>>();

		for(int i = 0; i < staticEffectList.Length; ++i) {
			GameObject effectInstance = Instantiate(staticEffectList[i]) as GameObject;
			effectInstance.transform.parent = cache;
			effectInstance.SetActive(false);
		}
	}

	void OnDestroy () {
		effectList = null;
		cache = null;
		fxCounters = null;
		particlesTable = null;
	}

	public GameObject GetFX(FX_TYPE type, Vector3 pos){
		return SearchFX(type, pos);
	}

	private bool IsFXCacheFull(string name){
		return maxFXPerType <= GetFXCounter(name);
	}

	private GameObject SearchFX(FX_TYPE type, Vector3 pos){
		GameObject fx = null;
		int typeIndex = (int)type;
		GameObject cloneFx = staticEffectList[typeIndex];
		ParticleSystem particleSyst = null;
		// With maxFXPerType 10, the first ten requests for a prefab each instantiate a copy. The
		// eleventh scans the cache for an inactive child named like a clone of it and returns null
		// if none is free.
		if(IsFXCacheFull(cloneFx.name)){
			foreach(Transform childTransform in cache){
				if(!childTransform.gameObject.activeSelf && childTransform.name == cloneFx.name+"(Clone)"){
					particleSyst = FindParticleSystem(childTransform.gameObject);
					if(particleSyst != null) {
						fx = childTransform.gameObject;
						// A reused instance is rewound and stopped here and moved later by MoveFX.
						particleSyst.time = 0;
						particleSyst.Stop();
						fx.SetActive(true);
						return fx;
					}
				}
			}
			return null;
		}

		fx = Instantiate(cloneFx, pos, cloneFx.transform.rotation) as GameObject;
		if(fx == null){
			return null;
		}

		particleSyst = FindParticleSystem(fx);
		AddParticleSyst(type, particleSyst);

		AddFXToCounter(cloneFx.name);

		fx.gameObject.SetActive(true);
		// New instances are parented under the cache so later scans can find them.
		fx.transform.parent = cache;
	
		return fx;
	}

	private void AddParticleSyst(FX_TYPE type, ParticleSystem particleSyst) {
		if(particleSyst == null) {
			return;
		}
		if(particlesTable.ContainsKey(type)) {
			List<ParticleSystem> particlesSyst = particlesTable[type];
			particlesSyst.Add(particleSyst);
		} else {
			particlesTable.Add(type, new List<ParticleSystem>() { particleSyst });
		}
	}

	/// <summary>
	/// Types not listed here play no sound.
	/// </summary>
	private void PlayFXSound(FX_TYPE type) {
		if(type == FX_TYPE.FATALITY_DEAD) {
			SoundPool.PlaySound("FX_Ectoplasma_Recolectar", SoundPool.SoundType.EXPLOTION);
		} else if(type == FX_TYPE.FATALITY_ELECTRIC) {
			SoundPool.PlaySound("FX_Impacto_Flecha_Electrico", SoundPool.SoundType.EXPLOTION);
		} else if(type == FX_TYPE.FATALITY_FIRE) {
			SoundPool.PlaySound("FX_Impacto_Flecha_Fuego", SoundPool.SoundType.EXPLOTION);
		} else if(type == FX_TYPE.FATALITY_ICE) {
			SoundPool.PlaySound("FX_Impacto_Flecha_Hielo", SoundPool.SoundType.EXPLOTION);
		} else if(type == FX_TYPE.SKULL_EXPLODE_SMALL) {
			SoundPool.PlaySound("FX_Caida_Huesos_2", SoundPool.SoundType.EXPLOTION);
		} else if(type == FX_TYPE.POISON_HIT) {
			SoundPool.PlaySound("FX_Impacto_Torre_Veneno", SoundPool.SoundType.EXPLOTION);
		} else if(type == FX_TYPE.GROUND_ELECTRIC) {
			SoundPool.PlaySound("FX_Impacto_Flecha_Electrico", SoundPool.SoundType.EXPLOTION);
		} else if(type == FX_TYPE.MUSHROOM_SMOKE) {
			SoundPool.PlaySound("FX_Disparo_Seta", SoundPool.SoundType.EXPLOTION);
		} else if(type == FX_TYPE.ELECTRIC_EXPLODE) {
			SoundPool.PlaySound("FX_Impacto_Torre_Electrico", SoundPool.SoundType.EXPLOTION);
		} else if(type == FX_TYPE.FIRE_EXPLODE) {
			SoundPool.PlaySound("FX_Impacto_Torre_Fuego", SoundPool.SoundType.EXPLOTION);
		} else if(type == FX_TYPE.ICE_EXPLODE) {
			SoundPool.PlaySound("FX_Impacto_Torre_Hielo", SoundPool.SoundType.EXPLOTION);
		} else if(type == FX_TYPE.POISON_EXPLODE) {
			SoundPool.PlaySound("FX_Impacto_Torre_Veneno", SoundPool.SoundType.EXPLOTION);
		} else if(type == FX_TYPE.EXPLODE_EXPLOSION) {
			SoundPool.PlaySound("FX_Impacto_Torre_Explosivo", SoundPool.SoundType.EXPLOTION);
		} else if(type == FX_TYPE.STUN_EXPLODE) {
			SoundPool.PlaySound("FX_Impacto_Torre_Stun", SoundPool.SoundType.EXPLOTION);
		} else if(type == FX_TYPE.INVOKE_ONE) {
			SoundPool.PlaySound("Invoke_One", SoundPool.SoundType.EXPLOTION);
		}
	}

	private int GetFXCounter(string fxName){
		if(!fxCounters.ContainsKey(fxName)){
			return 0;
		}
		return fxCounters[fxName];
	}

	private void AddFXToCounter(string fxName){
		if(!fxCounters.ContainsKey(fxName)){
			fxCounters.Add(fxName, 0);
		}
		fxCounters[fxName]++;
	}
	
	public GameObject Play(FX_TYPE type, Vector3 pos, bool deactivateAtEnd = true)
	{
		GameObject fxInstance = GetFX(type, pos);
		PlayFXSound(type);
		if(fxInstance != null){
			StartCoroutine(MoveFX(fxInstance, pos, deactivateAtEnd));
		}
		return fxInstance;
	}

	/// <summary>
	/// This overload plays no sound and hides the effect after time seconds rather than at its end.
	/// </summary>
	public GameObject Play(FX_TYPE type, Vector3 pos, float time)
	{
		GameObject fxInstance = GetFX(type, pos);
		if(fxInstance != null){
			StartCoroutine(MoveFX(fxInstance, pos, time));
		}
		return fxInstance;
	}
	
	/// <summary>
	/// Clears and stops every registered system of the type but leaves their objects active.
	/// </summary>
	public void StopAll(FX_TYPE type)
	{
		if(particlesTable.ContainsKey(type)) {
			List<ParticleSystem> particlesSyst = particlesTable[type];
			foreach(ParticleSystem particleSyst in particlesSyst) {
				particleSyst.Clear();
				particleSyst.Stop();
				particleSyst.time = 0;
			}
		}
	}
	
	private IEnumerator MoveFX(GameObject fx, Vector3 pos, bool deactivateAtEnd = true)
	{
		fx.transform.position = pos;
		// Position is set before the 0.01-second wait, and the FX component's Play runs after it.
		yield return new WaitForSeconds(0.01f);
		FX instantFX = fx.GetComponent<FX>();
		if(instantFX != null){
			instantFX.Play();
		}
		if(deactivateAtEnd){
			StartCoroutine(DeactiveFXAtEndOfPlay(fx));
		}
	}

	private IEnumerator MoveFX(GameObject fx, Vector3 pos, float time)
	{
		fx.transform.position = pos;
		yield return new WaitForSeconds(0.01f);
		FX instantFX = fx.GetComponent<FX>();
		if(instantFX != null){
			instantFX.Play();
		}
		StartCoroutine(DesactiveFX(fx, time));
	}
	
	public void DesactiveFX(GameObject fx){
		if(fx != null){
			fx.SetActive(false);
		}
	}

	/// <summary>
	/// Restarts the particle system; a looping one is hidden after one duration, a non-looping one
	/// once isPlaying turns false, checked each frame. The object then returns to the cache
	/// inactive, ready for reuse.
	/// </summary>
	private IEnumerator DeactiveFXAtEndOfPlay(GameObject fx){
		ParticleSystem particleSyst = FindParticleSystem(fx);
		if(particleSyst != null){
			particleSyst.time = 0;
			particleSyst.Play();
			if(particleSyst.loop){
				yield return new WaitForSeconds(particleSyst.duration);
			}else{
				while(particleSyst.isPlaying){
					yield return null;
					if(particleSyst == null) {
						yield break;
					}
				}
			}
			particleSyst.Clear();
			particleSyst.Stop();
			particleSyst.time = 0;
			fx.transform.parent = cache;
			fx.SetActive(false);
		}
	}

	private IEnumerator DesactiveFX(GameObject fx, float time)
	{
		// Uses the particle system on the object itself, not on its children.
		fx.particleSystem.Play();
		yield return new WaitForSeconds(time);
		fx.particleSystem.Clear();
		fx.particleSystem.Stop();
		fx.particleSystem.time = 0;
		fx.transform.parent = cache;
		fx.SetActive(false);
	}
	
	/// <summary>
	/// Checks the object first, then its direct children in order, returning the first system found
	/// or null.
	/// </summary>
	private ParticleSystem FindParticleSystem(GameObject fx){
		ParticleSystem particleSyst = fx.GetComponent<ParticleSystem>();
		if(particleSyst == null){
			for(int i=0; i < fx.transform.childCount && particleSyst == null; ++i) {
				particleSyst = fx.transform.GetChild(i).particleSystem;
			}
		}
		return particleSyst;
	}

}
