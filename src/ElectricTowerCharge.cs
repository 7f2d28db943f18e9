/*
 * Scales the electric rays between initScale and endScale. InitCharge and InitDischarge set up the
 * interpolation in each direction, and the owner must call Tick every step to apply it.
 */
using UnityEngine;
using Interpolation;

public class ElectricTowerCharge : MonoBehaviour
{
	public Transform electricRaysTransform;
	public Functions.EaseType easeType;
	public float dischargeTime;
	public float chargeTime;
	public Vector3 initScale;
	public Vector3 endScale;

	private V3Interpolator scalator;
	
	/// <summary>
	/// Start must run first, because scalator is created there.
	/// </summary>
	public void InitCharge()
	{
		scalator.InitWithTime (ref this.initScale, ref this.endScale, this.chargeTime, this.easeType);
		this.electricRaysTransform.gameObject.SetActive (true);
	}
	
	public void InitDischarge()
	{
		scalator.InitWithTime (ref this.endScale, ref this.initScale, this.dischargeTime, this.easeType);
	}
	
	/// <summary>
	/// Hides the rays after discharge, and InitCharge shows them again.
	/// </summary>
	public void EndDischarge()
	{
		this.electricRaysTransform.gameObject.SetActive (false);
	}

	public void Tick(float stepDT)
	{
		this.electricRaysTransform.localScale = scalator.UpdateClampedPerc(stepDT);
	}

	private void Awake()
	{
		useGUILayout = false;
	}

	private void Start()
	{
		scalator = new V3Interpolator();
		scalator.easingFunc = Functions.GetEaseFunction(this.easeType);
	}
}
