/*
 * Fades the attached AudioSource's volume with a chosen easing curve, each fade running as a
 * coroutine that advances by Time.deltaTime every frame. Fading in rises from 0 to the volume the
 * source held when the fade began. Fading out falls from the current volume to 0 and then stops
 * the source. StopWhenFinish turns off looping and waits for the current play to end before
 * stopping.
 */
using UnityEngine;
using System.Collections;
using Interpolation;

[RequireComponent (typeof (AudioSource))]
public class FadeAudioSource : MonoBehaviour
{
	public Functions.EaseType easeFadeInType;
	public Functions.EaseType easeFadeOutType;
	/// <summary>
	/// Assigned in Start, so the public methods should be called only after Start has run.
	/// </summary>
	AudioSource audioSource;
	public float fadeInTime = 0.1f;
	public float fadeOutTime = 0.1f;
	FInterpolator fadeInInterpolator;
	FInterpolator fadeOutInterpolator;
	
	public void FadeIn()
	{
		StartCoroutine (FadeInCoroutine (audioSource, fadeInTime));
	}
	
	public void FadeOut()
	{
		StartCoroutine (FadeOutCoroutine (audioSource, fadeOutTime));
	}
	
	public void StopWhenFinish()
	{
		StartCoroutine (StopWhenFinishCoroutine ());
	}
	
	void Awake()
	{
    	useGUILayout = false;
	}
	
	void Start()
	{
		audioSource = GetComponent<AudioSource>();
	}
	
	IEnumerator StopWhenFinishCoroutine()
	{
		if (audioSource != null) {
			// With loop off, the clip ends after its current pass, so isPlaying eventually becomes
			// false.
			audioSource.loop = false;
			
			while (audioSource.isPlaying) {
				yield return null;
			}
			
			audioSource.Stop();
		}
	}
	
	IEnumerator FadeInCoroutine (AudioSource audioSource, float fadeTime)
	{
		// Target is the volume at fade start; at 0.8 the fade runs 0 to 0.8.
		fadeInInterpolator.InitWithTime (0f, audioSource.volume, fadeTime);
		fadeInInterpolator.SetEaseFunction(easeFadeInType);
		
		while (fadeInInterpolator.NotEnded) {
			audioSource.volume = fadeInInterpolator.UpdateClampedPerc(Time.deltaTime);
			yield return null;
		}
	}
	
	IEnumerator FadeOutCoroutine (AudioSource audioSource, float fadeTime)
	{
		if (audioSource == null) {
		   yield break;
		}
		
		fadeOutInterpolator.InitWithTime (audioSource.volume, 0f, fadeTime);
		fadeOutInterpolator.SetEaseFunction(easeFadeOutType);
		
		while (fadeOutInterpolator.NotEnded) {
			audioSource.volume = fadeOutInterpolator.UpdateClampedPerc(Time.deltaTime);
			yield return null;
		}
		
		// Runs only once the interpolator has ended.
		audioSource.Stop();
	}
}
