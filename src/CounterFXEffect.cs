/*
 * Pools particle effect objects for each effect type and moves each one in a straight line from a
 * world position to a screen point stored for that type. That screen point is converted through
 * the character's main camera. Start sets the static Instance, finds the camera and the Collector,
 * and creates an empty pool list for each enum value. Animate and AnimateSouls therefore need
 * Start to have run, and SetGUIPosition to have stored a target for the type. GetFreeEffectObject
 * reuses a stopped effect or instantiates the type's prefab. A coroutine then moves the effect
 * frame by frame and runs a callback before stopping its particles, which frees the effect for
 * reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Counter FX effect. Animate a coin or pixeland send it to the final destination in the UI
/// </summary>
public class CounterFXEffect : MonoBehaviour
{
	/// <summary>
	/// The enum values are cast to int and used as indexes into effectPrefab and timeEffectList, so
	/// both arrays must follow this order.
	/// </summary>
	public enum TYPE
	{
		FX_COINS,
		FX_ECTOPLASM,
		FX_LIFE,
	}

	public static CounterFXEffect Instance { get; set; }

	/// <summary>
	/// Clears the static Instance so callers can no longer reach a destroyed object through it.
	/// </summary>
	private void OnDestroy()
	{
		Instance = null;
		effectPrefab = null;
		timeEffectList = null;
		cameraCounterFX = null;
		collector = null;
		endGUIEffectPosition.Clear();
		endGUIEffectPosition = null;
		effectsObjects.Clear();
		effectsObjects = null;
	}
	
	// Use this for initialization
	private void Awake () {
		this.useGUILayout = false;
	}
	

	public GameObject[] effectPrefab;
	public float[] timeEffectList;
	private Camera cameraCounterFX;
	public Dictionary<TYPE, Vector3> endGUIEffectPosition = new Dictionary<TYPE, Vector3>();

	// Use this for initialization
	void Start () {
		Instance = this;
		cameraCounterFX = GameObject.Find("Character").transform.FindChild("MainCamera").GetComponent<Camera>();
		effectsObjects = new Dictionary<TYPE, List<GameObject>>();
		foreach(TYPE t in System.Enum.GetValues(typeof(TYPE)))
			effectsObjects[t] = new List<GameObject>();

		collector = GameObject.Find("Collector").GetComponent<Collector>();
	}

	private int soulsEndAnimation = 0;
	Collector collector;
	/// <summary>
	/// Follows the same path as Animate, but the callback adds the given souls to the Collector
	/// when the effect arrives.
	/// </summary>
	public void AnimateSouls(TYPE type, Vector3 position, int souls)
	{
		GameObject effect = GetFreeEffectObject(type);
		// Init position in the effect.
		effect.transform.position = position;
		if(!effect.particleSystem.isPlaying)
			effect.particleSystem.Play();
		// End position i
		Vector3 endPos = cameraCounterFX.ScreenToWorldPoint(endGUIEffectPosition[type]);
		StartCoroutine(AnimateEffect(timeEffectList[(int)type], position, endPos, effect, 
		                             () => { collector.AddSouls(souls); }
		                            ));
	}

	public void Animate(TYPE type, Vector3 position, System.Action endAction = null)
	{
		GameObject effect = GetFreeEffectObject(type);
		// Init position in the effect.
		effect.transform.position = position;
		if(!effect.particleSystem.isPlaying)
			effect.particleSystem.Play();
		// End position i
		Vector3 endPos = cameraCounterFX.ScreenToWorldPoint(endGUIEffectPosition[type]);
		StartCoroutine(AnimateEffect(timeEffectList[(int)type], position, endPos, effect, endAction));
	}

	/// <summary>
	/// Steps the animation once per frame until the interpolator reports its end. It then runs
	/// endAction before stopping the particles, so the callback fires while the effect is still
	/// playing.
	/// </summary>
	IEnumerator AnimateEffect(float time, Vector3 init, Vector3 end, GameObject effect, System.Action endAction = null)
	{
		AnimationEffect anim = new AnimationEffect(time, init, end, effect);

		while(!anim.End)
		{
			anim.UpdateAnim();
			yield return null;
		}
		// Call endAction to update the gui or something.
		if(endAction != null)
			endAction();

		anim.Stop();
		anim = null;
	}

	public class AnimationEffect
	{
		public GameObject effect;
		private float currentTime = 0;
		Interpolation.V3Interpolator moveInterpolator;

		public AnimationEffect(float time, Vector3 initPosition, Vector3 endPosition, GameObject effect)
		{
			this.effect = effect;
			moveInterpolator.InitWithTime(ref initPosition, ref endPosition, time, Interpolation.Functions.EaseType.LINEAR);
		}

		public bool End 
		{
			get {
				return moveInterpolator.End;
			}
		}

		public void UpdateAnim()
		{
			effect.transform.position = moveInterpolator.UpdateClampedPerc(Time.deltaTime);

		}

		public void Stop()
		{
			effect.particleSystem.Stop();
		}
	}

	public Dictionary<TYPE, List<GameObject>> effectsObjects;
	// Search a no used object effect
	GameObject GetFreeEffectObject(TYPE type)
	{
		bool putInCache = false;
		GameObject goPut = null;
		foreach(GameObject go in effectsObjects[type])
		{
			// Only the first stopped effect is taken, because the flag keeps later matches from
			// replacing it.
			if(!putInCache  && go.particleSystem.isStopped)
			{
				goPut = go;
				putInCache = true;
			}
		}
		if(goPut == null)
		{
			// We don't have any effect 
			goPut = (GameObject)Instantiate(effectPrefab[(int)type]);
			effectsObjects[type].Add(goPut);
		}
		return goPut;
	}

	public void SetGUIPosition(TYPE type, Vector3 position)
	{
		endGUIEffectPosition[type] = position;
	}
}
