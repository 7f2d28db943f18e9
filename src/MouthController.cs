/*
 * Simulates a talking mouth by showing one child object of mouthsList at a time. PlayMouth starts
 * a loop in which Update uses Invoke, after a random delay, to schedule either the closed mouth or
 * a random open one, and the two kinds alternate. Each SetMouth re-arms the loop through
 * invokeMouthChange. StopMouth cancels pending calls, shows index 0 and hides 1 and 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class MouthController : MonoBehaviour {
		
	public enum MouthState {
		CLOSE			= 0,
		OPEN_01			= 1,
		OPEN_02			= 2
	}
	
	public List<GameObject> mouthsList;		// List of posibles mouth
	
	public float maxTimeBetweenMouths = 3.0f;		// How mouth is simulated speaking 
	public float minTimeBetweenMouths = 1.0f;		// How mouth is simulated speaking
	
	public MouthState state;

	private int previousMouth;
	private int index;
	private bool invokeMouthChange = false;
	private bool stopFlag;
	
	void Awake() {
		this.SetMouthEnabled(0, true);
		useGUILayout	= false;
	}
	
	// Update is called once per frame
	void Update () {		
		if(invokeMouthChange && !stopFlag) {
			invokeMouthChange = false;

			if(index == 0) {
				Invoke("ShowClosedMouth", Random.Range(minTimeBetweenMouths, maxTimeBetweenMouths));
			} else {
				Invoke("ShowRandomMouth", Random.Range(minTimeBetweenMouths, maxTimeBetweenMouths));
			}

			index = (index+1)%2;
		}
	}
	
	void ShowClosedMouth () {
		if(!stopFlag) this.SetMouth(0);
	}
	
	void ShowRandomMouth() {
		// Random.Range with int bounds excludes the upper one, so with three mouths this picks 1
		// or 2 and never the closed mouth 0.
		if(!stopFlag) this.SetMouth( Random.Range(1, this.mouthsList.Count) );
	}
	
	void SetMouth(int mouthIndex) {
		this.SetMouthEnabled(previousMouth, false);	
		this.SetMouthEnabled(mouthIndex, true);
		
		this.previousMouth= mouthIndex;
		this.invokeMouthChange= true;
	}
	
	void SetMouthEnabled(int mouthIndex, bool enabled){
		state = (MouthState) mouthIndex;
		this.mouthsList[mouthIndex].SetActive(enabled);	
	}
	
	public void PlayMouth() {
		Random.seed = (int)Time.timeSinceLevelLoad;
		this.invokeMouthChange= true;
		this.stopFlag = false;
		this.SetMouth(0);
	}
	
	public void StopMouth() {
		this.invokeMouthChange= false;
		this.stopFlag= true;
		CancelInvoke();
		this.SetMouthEnabled(0, true);
		this.SetMouthEnabled(2, false);
		this.SetMouthEnabled(1, false);
		// This is needed because SetMouthEnabled records every index it touches, so the previous
		// line leaves state at OPEN_01.
		state = MouthState.CLOSE;
	}
}
