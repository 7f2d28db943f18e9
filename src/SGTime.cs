using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using System.Diagnostics;

/// <summary>
/// Game clock based on a Stopwatch, so Time.timeScale has no effect; the instance is created on
/// first access.
/// </summary>
public class SGTime : MonoBehaviour {

	static float maxDeltaTime = 0.5f;

	public float internalDeltaTime;
	public float internalTime;

	private static SGTime mInstance;

	private Stopwatch watch;

	private static float auxDelta;

	private static bool pauseFlag;

	private static SGTime Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new GameObject("SGTime").AddComponent< SGTime >();
				DontDestroyOnLoad(mInstance);
			}
			return mInstance;
		}
	}

	public static float deltaTime
	{
		get
		{
			return Instance.internalDeltaTime;
		}
	}

	public static float time
	{
		get
		{
			return Instance.internalTime;
		}
	}
	
	void Start()
	{
		internalTime = 0;
		internalDeltaTime = 0;

		watch = new Stopwatch();
		watch.Start();
	}

	void Update()
	{
		if (!pauseFlag)
		{
			// Delta is real elapsed time minus clock time, so time spent paused is added back on
			// the first unpaused frame.
			auxDelta = watch.ElapsedMilliseconds / 1000.0f - internalTime;

			// A gap over maxDeltaTime, such as 2 s after a pause, gives a zero deltaTime for that
			// frame, but time still jumps by the full 2 s.
			if (auxDelta > maxDeltaTime)
			{
				internalDeltaTime = 0;
			}
			else
			{
				internalDeltaTime = auxDelta;
			}

			internalTime = internalTime + auxDelta;
		}
		else
		{
			internalDeltaTime = 0;
		}
	}

	/// <summary>
	/// Pauses this tiemr.
	/// </summary>
	public static void Pause(){
		pauseFlag = true;
	}

	/// <summary>
	/// UnPauses this tiemr.
	/// </summary>
	public static void UnPause(){
		pauseFlag = false;
	}

	/// <summary>
	/// Waits For seconds using the tiemr class. No pausable by timeScale
	/// </summary>
	/// <returns>The enumerator, to use inside corutines.</returns>
	/// <param name="seconds">Seconds to wait.</param>
	public static IEnumerator WaitForSeconds (float seconds)
	{
		// Ends by clock time, so pause gaps count toward the wait.
		float timeToStop = seconds + time;

		while(time < timeToStop){
			yield return null;
		}
	}

	/// <summary>
	/// Waits For seconds clamped.
	/// </summary>
	/// <returns>The enumerator, to use inside corutines.</returns>
	/// <param name="seconds">Seconds to wait.</param>
	public static IEnumerator WaitForSecondsClamped (float seconds)
	{
		float totalTime = seconds;
		float actualTime = 0;
		while(actualTime < totalTime){
			
			// Skips frames with large deltas, so pauses and stalls do not count toward the wait.
			if(maxDeltaTime > deltaTime){
				actualTime += deltaTime;
			}
			yield return null;
		}
	}
}
