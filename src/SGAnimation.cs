/*
 * Base class for timed animations, where subclasses draw each frame in AnimationAction from a 0..1
 * progress value. The coroutine PlayAnimation(float) waits delayTime, calls initAnimationAction,
 * steps progress each frame until duration is reached, then finishes with EndAnimation. All
 * instances with lockOnPlay share one lock list, so the interface is locked while any of them
 * plays.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

public class SGAnimation : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance: the first entry added locks the interface, and removing the last
	/// one unlocks it.
	/// </summary>
	private static List<SGAnimation> lockList = new List<SGAnimation>();

	public string animationName;
	public float totalTime;
	public float delayTime;
	public SGEquations.Ease ease;
	protected bool animate = false;
	protected float actualTimer = 0;
	protected float duration = 0;
	
	public Action endAnimationAction = null;
	public Action initAnimationAction = null;

	[System.NonSerialized]
	public bool isPlaying = false;
	public bool lockOnPlay = true;

	void OnEnable()
	{
	}

	void OnDisable()
	{
		if(animate)
		{
			animate = false;
			actualTimer = 0;
		}
		isPlaying = false;
		Locker(this, false);
	}

	protected virtual IEnumerator PlayAnimation(float time)
	{
		// The isPlaying guard ignores a second start while one run is active, so an animation is
		// added to the lock list only once per run.
		if(!isPlaying)
		{
			Locker(this, true);
			//Pongo a 0
			actualTimer = 0;
			duration = time;

			isPlaying = true;
			yield return StartCoroutine(SGTime.WaitForSecondsClamped(delayTime));
		
			animate = true;
			
			if(initAnimationAction != null)
				initAnimationAction();

			while(actualTimer < duration)
			{
				actualTimer += SGTime.deltaTime;
				// Progress can pass 1 on the last step, e.g. duration 1 with the timer going from
				// 0.95 to 1.05 passes 1.05, before the loop ends.
				AnimationAction(actualTimer/duration);
				yield return null;
			}
			// Always finishes on exactly 1, and with a duration of 0 the loop is skipped so this
			// is the only call.
			AnimationAction(1);
			animate = false;
			EndAnimation();
		}
	}

	public virtual void AnimationAction(float t)
	{
		
	}

	public virtual void PrepareAnimation()
	{
	}

	public virtual void PlayAnimation()
	{
	}


	public virtual void EndAnimation()
	{
		isPlaying = false;
		if(endAnimationAction != null)
			endAnimationAction();
		
		Locker(this, false);
	}

	public bool IsPlaying()
	{
		return isPlaying;
	}

	public void ResetAnimation()
	{
		// Only rewinds the timer, so a running loop continues from progress 0 for another full
		// duration.
		actualTimer = 0;
	}

	public static SGAnimation GetAnimation(GameObject obj, string name)
	{
		// Returns the first component on the object whose animationName matches exactly, or null
		// if none does.
		SGAnimation[] animations = obj.GetComponents<SGAnimation>();
		foreach(SGAnimation animation in animations)
		{
			if(animation.animationName.Equals(name))
				return animation;
		}
		return null;
	}

	private static void Locker(SGAnimation animation, bool mustLock)
	{
		// Nothing is added or removed when the controller is absent or lockOnPlay is off.
		if( SGObject.sgController != null && animation.lockOnPlay)
		{
			if(mustLock)
			{
				lockList.Add(animation);
				if(lockList.Count == 1)
					SGObject.sgController.lockGUI();
			} else {
				lockList.Remove(animation);
				if(lockList.Count == 0)
					SGObject.sgController.unLockGUI();
			}
		}
	}
}
