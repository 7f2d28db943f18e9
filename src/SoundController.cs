using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Interpolation;

public class SoundController: MonoBehaviour 
{
	/**************************************************************
	 *  PRIVATE AND PUBLIC VARS
	 *0**************************************************************/
	
	[System.NonSerialized]
	public List<Hashtable> clipsGroupTable = new List<Hashtable>();
	public Hashtable clipsSource = new Hashtable();

	// Public
	public Functions.EaseType easeFadeInType;
	public Functions.EaseType easeFadeOutType;
	
	// PUBLIC VARS
	public float defaultFadeInTime = 0.1f;
	public float defaultFadeOutTime = 0.1f;
	public SoundClipList[] clipGroup;
	[System.NonSerialized]
	public AudioSource[] sources;	
	
	[System.Serializable]
	public class SoundClip {

    	// Variables
    	public AudioClip clip;
    	public SoundPool.SoundType type;
	
		public SoundClip(AudioClip clip, SoundPool.SoundType type) {
			this.clip = clip;
        	this.type = type;
		}
	}

	// Variables
	[System.Serializable]
	public class SoundClipList {
    	public List<SoundClip> clips;
	}

	/**************************************************************
	 *  INIT AND DESTROY 
	 *0**************************************************************/
	
	#region INIT AND DESTROY
	
	// If the mode is an AddSource we need
	// to initialize the audio source as we want
	// and load all the clips
	private void Awake() 
    {
        useGUILayout = false;
		
		int n = clipGroup.Length;
		// Create the audiosources.
		sources = new AudioSource[n];
		
		
		for(int i = 0; i < n; i++) {
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.loop = false;
			source.playOnAwake = false;
			sources[i] = source;
		}
		
		UpdateClipTable();
		
	}
	
    private void Start()
    {
		
    }
	
	// Update used to create a new table from the dictionary.
	// It's used to have a constant time search of all clips.
	private void UpdateClipTable() 
	{
		clipsGroupTable.Clear();
		
		foreach(SoundClipList clipList in clipGroup) {
			Hashtable newTable = new Hashtable();
			foreach(SoundClip sound in clipList.clips) {
				if (sound.clip != null && !newTable.Contains(sound.clip.name))
				newTable.Add(sound.clip.name, sound);
			}
			
			clipsGroupTable.Add(newTable);
			
		}
	}

	// If mode is AddSource, it will add the clips
	public void addSound(AudioClip clip, SoundPool.SoundType type, int listNumber) 
	{
			clipGroup[listNumber].clips.Add(new SoundClip(clip, type));
			UpdateClipTable();
	}	
	
	#endregion INIT DESTROY
	
	#region PLAY SOUNDS FUNCTIONS
	
	// If mode is add resource, we need to be sure
	// That will be added before executing a clip.
	// Play from clip grup 0
	public void Play(int soundPosition) 
	{
		if (0 < clipGroup.Length) {
			Play (soundPosition, 1.0f);
		} else {
			#if UNITY_EDITOR
				Debug.LogWarning("No existe el grupo "+0);
			#endif
		}
	}

	public void Play(int clipBagNumber, int clipAudio) 
	{
		Play(clipAudio, 1, clipBagNumber);
	}	
	
	public void PlayRange(int clipBagNumber, int initRange, int endRange, float pitch = 1.0f) 
	{
		Play(Random.Range(initRange, endRange), pitch, clipBagNumber);
	}
	
	public void PlayGroupRandom(int clipBagNumber, float pitch = 1.0f) 
	{
		int numberInGroup = clipGroup[clipBagNumber].clips.Count;
		
		PlayRange(clipBagNumber, 0, numberInGroup, pitch);
	}
	
	public void Play(string clipName) 
	{
		if (!clipsSource.Contains(clipName)) clipsSource.Add(clipName, findClipBag(clipName));	
		if ((int)clipsSource[clipName] != -1) {
			Play (clipName, 1, (int) clipsSource[clipName]);
		} else {
			#if UNITY_EDITOR
				Debug.LogWarning("No existe clip en esta lista con nombre "+ clipName);
			#endif
		}
	}
	
	// If mode is add resource, we need to be sure
	// That will be added before executing a clip.
	// Play from clip grup 0
	public void Play(int soundPosition, float pitch) 
	{
		Play(soundPosition, pitch, 0);
	}
	
	// If mode is add resource, we need to be sure
	// That will be added before executing a clip.
	public void Play(int soundPosition, float pitch, int clipBagNumber) 
	{
		if (clipBagNumber < clipGroup.Length) {
			if (soundPosition < clipGroup[clipBagNumber].clips.Count) {
				
				Play(clipGroup[clipBagNumber].clips[soundPosition].clip.name, pitch, clipBagNumber);
			} else {
				#if UNITY_EDITOR
					Debug.LogWarning("No existe el clip en esta posición "+ soundPosition);
				#endif
			}
		} else {
			#if UNITY_EDITOR
				Debug.LogWarning("No existe el grupo "+ clipBagNumber);
			#endif
		}
	}
	
	// Plays a sound from its speicific name  	
	public void Play(string clipName, float pitch, int clipBagNumber)
	{
		if ( clipName != null && clipsGroupTable[clipBagNumber].ContainsKey(clipName)) {
				SoundClip sound = (SoundClip) clipsGroupTable[clipBagNumber][clipName];
				// Must get the audiosource that has no loaded or free;
				// If there is none, the last one used.
				
				
				AudioSource source = sources[clipBagNumber];
				if (source != null && source.gameObject.activeSelf) {
					
					source.clip = sound.clip;
					source.pitch = pitch;
					SoundPool.PlaySound(source, sound.type);
					
					StartCoroutine(PlayFadingCoroutine(source, defaultFadeInTime));
				}
			} else {
				#if UNITY_EDITOR
					Debug.LogWarning("No existe clip en esta lista con nombre "+ clipName);
				#endif
		}
	}

	#endregion
	
	#region STOP SOUNDS FUNCTIONS
		
	// Sotp from clip group number 0 and the associated number
	public void Stop(int soundPosition) 
	{
		int clipBagNumber = 0;
		List<SoundClip> clips = clipGroup[clipBagNumber].clips;

		if (soundPosition < clips.Count) {
			Stop(clips[soundPosition].clip.name);
		}
	}	

	// Stops a clip from group and clip number
	public void Stop(int clipBagNumber, int soundPosition) {
		if (soundPosition < clipGroup[clipBagNumber].clips.Count) {
			Stop(clipGroup[clipBagNumber].clips[soundPosition].clip.name);
		}
	}
	
	// Stops a sound from the name clip
	public void Stop(string clipName) {
		
		// We keep the clip audio source of this name,
		// if not, we create it more slowly going through the entire list.
		if (!clipsSource.Contains(clipName)) {
			int value = findClipBag(clipName);
			if (value != -1) {
				clipsSource.Add(clipName, value);
				Stop(sources[(int)clipsSource[clipName]],defaultFadeOutTime);
			}
		} else {
			Stop(sources[(int)clipsSource[clipName]],defaultFadeOutTime);
		}
	}
	
	// Stops a specific audiosource
	public void Stop(AudioSource audioSource, float fadeTime) 
	{
		if (audioSource.isPlaying) {
			StartCoroutine(StopFadingCoroutine(audioSource, fadeTime));
		}
	}
	
	// Call to stop all clip. Copy'n'paste by the moment
	public void Stop() 
	{
		// Method one. Is less eficient but we rerely stop
		// all the clips. Must be optimized, searching the
		// sounds more quickly
		foreach( SoundClipList clipList in clipGroup) {
			foreach(SoundClip sound in clipList.clips) {
				Stop(sound.clip.name);
			}
		}
	}
	
	// Stops the clips that belong to the bag number
	public void StopBag(int clipBagNumber) 
	{
		if ( clipBagNumber < clipGroup.Length) {
			SoundClipList clipList = clipGroup[clipBagNumber];
			foreach(SoundClip sound in clipList.clips) {
				Stop(sound.clip.name);
			}
		}
	}
	
	// Finds the bag number of a clip name.
	private int findClipBag(string clipName) {
		int clipPosition = -1;
		int i=0;
		int j=0;
		
		for(; i < clipGroup.Length && clipPosition == -1; i++) {
			for(j=0; j < clipGroup[i].clips.Count && clipPosition == -1; j++) {
				if (clipGroup[i].clips[j].clip.name.Equals(clipName)) clipPosition = i;
			}
		}
		
		return clipPosition;
	}
	
	#endregion
	
	#region FADING COROUTINES
	
	// Coroutine to make a fadin on play
	private IEnumerator PlayFadingCoroutine(AudioSource audioSource, float fadeTime) 
	{
		FInterpolator audioInterpolator = new FInterpolator();
		audioInterpolator.InitWithTime(0, audioSource.volume, fadeTime);
		audioInterpolator.SetEaseFunction(easeFadeInType);
		while(audioInterpolator.NotEnded) {
			audioSource.volume = audioInterpolator.UpdateClampedPerc(Time.deltaTime);
			yield return null;
		}
	}
	
	// Coroutine to make a fadeout on stop
	private IEnumerator StopFadingCoroutine(AudioSource audioSource, float fadeTime) 
	{
		FInterpolator audioInterpolator  = new FInterpolator();
		audioInterpolator.InitWithTime(audioSource.volume, 0.0f, fadeTime);
		audioInterpolator.SetEaseFunction(easeFadeOutType);
		while(audioInterpolator.NotEnded) {
			audioSource.volume = audioInterpolator.UpdateClampedPerc(Time.deltaTime);
			yield return null;
		}
		audioSource.Stop();
	}
	
	#endregion
}
