/*
 * Forces a garbage collection every 40 seconds and waits for pending finalizers, looping for as
 * long as the coroutine runs.
 */
using UnityEngine;
using System.Collections;

public class CGCollectorTest : MonoBehaviour {

	// Use this for initialization
	void Awake ()
	{
		useGUILayout = false;
	}

	IEnumerator Start ()
	{
		while (true)
		{
			yield return new WaitForSeconds (40);
			System.GC.Collect ();
			System.GC.WaitForPendingFinalizers ();
		}
	}
}
