/*
 * Lets static code start coroutines on one component that registers itself in Awake and persists
 * across scene loads.
 */
using UnityEngine;
using System.Collections;
using System;

public class CoroutineController: MonoBehaviour {
	void Awake(){
    instance = this;
	}

  public static CoroutineController instance = null;
  
  public static void LaunchCoroutine(Func<IEnumerator> action) {
    if (action != null) {
      instance.StartCoroutine(action());
    }
  }

	void Start () {
    DontDestroyOnLoad(this.gameObject);
	}  
}
