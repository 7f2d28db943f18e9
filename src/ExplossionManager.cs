/*
 * Plays the explosion effect from the PoolFX object at this object's position. While the root
 * object stays active, it polls the returned particle system each frame, raising
 * InitExplossionEvent when polling starts and EndExplossionEvent when the system stops. Awake must
 * run before PlayExplossion so the pool is found.
 */
using System;
using System.Collections;
using UnityEngine;

public class ExplossionManager : MonoBehaviour {
	
	public ParticleSystem explossionPartSyst;
	
	private PoolFX poolFX;
	
	void Awake() {
		EndExplossionEvent += EndExplossion;
		
		poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
		useGUILayout = false;
	}
	
	public event Action InitExplossionEvent = delegate { };
	public event Action EndExplossionEvent = delegate { };
	
	public void PlayExplossion() {
		explossionPartSyst = poolFX.Play(PoolFX.FX_TYPE.EXPLODE_EXPLOSION, transform.position).particleSystem;
		if(transform.root.gameObject.activeSelf) {
			StartCoroutine(WaitForEndOfExplossion());
		}
	}
	
	public void EndExplossion() {
	}
	
	public void ResetExplossionManager(){
		InitExplossionEvent = delegate{};
		EndExplossionEvent = delegate{};
	}
	
	private IEnumerator WaitForEndOfExplossion() {
		InitExplossionEvent();
		
		yield return null;
		
		while(explossionPartSyst.isPlaying) {
			// Deactivating the root ends the wait without raising EndExplossionEvent.
			if(!transform.root.gameObject.activeSelf) {
				yield break;
			}

			yield return null;
		}
		
		EndExplossionEvent();
	}
}
