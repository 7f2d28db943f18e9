/*
 * Slides a narrator object between two points. Show activates it and eases it from initPos to
 * endPos; Hide eases it back and then deactivates it. Both share one interpolator, and
 * EndHideEvent fires at the end of either run.
 */
using UnityEngine;
using System.Collections;
using System;
using Interpolation;

public class TutorialNarratorController : MonoBehaviour 
{

	public Functions.EaseType easeInType;
	public Functions.EaseType easeOutType;
	public float moveInTime;
	public float moveOutTime;

	Interpolation.V3Interpolator posInterpolator;
	Vector3 initShowPos;
	Vector3 endShowPos;
	
	/// <summary>
	/// Starts with an empty handler so it can be invoked without a null check.
	/// </summary>
	public event Action EndHideEvent = () => { };
	
	public void Show (GUINarratorData narratorData)
	{
		SetActive();
		moveInTime = narratorData.moveInTime;
		moveOutTime = narratorData.moveOutTime;
		
		initShowPos = narratorData.initPos.position;
		endShowPos = narratorData.endPos.position;

		posInterpolator.InitWithTime(ref initShowPos, ref endShowPos, moveInTime, Functions.EaseType.LINEAR);
		posInterpolator.SetEaseFunction(easeInType);
		StartCoroutine(InterpolationCoroutine());

		if(gameObject.GetComponent<AnimationNarratorController>() != null) {
			gameObject.GetComponent<AnimationNarratorController>().PlayIddleInit();
		}
	}
	
	public void Hide ()
	{
		posInterpolator.InitWithTime(ref endShowPos, ref initShowPos, moveOutTime, Functions.EaseType.LINEAR);
		posInterpolator.SetEaseFunction(easeOutType);
		// SetInactive removes itself when it runs, so each subscription deactivates the object
		// only once.
		EndHideEvent += SetInactive;
		// Stops a show still in progress so two coroutines don't drive the position at once.
		StopAllCoroutines ();
		StartCoroutine (InterpolationCoroutine ());
	}
	
	void SetActive()
	{
		gameObject.SetActive(true);
	}
	
	void SetInactive()
	{
		gameObject.SetActive(false);
		EndHideEvent -= SetInactive;
	}
	
	IEnumerator InterpolationCoroutine()
	{
		while (posInterpolator.NotEnded)
		{
			transform.localPosition = posInterpolator.UpdateClampedPerc(Time.deltaTime);
			yield return null;
		}
		EndHideEvent();
	}
}
