/*
 * Keeps a static table of audio clips loaded from Resources and plays them on GameObjects it
 * creates, capping how many sources of each clip stay tracked per sound type. Initialize must run
 * first: it builds the tables the loaders fill, and most play and stop methods return early until
 * it has. LoadSounds and LoadSoundForLevel store clips under their own asset names, and the play
 * methods look clips up by those names. Each source they play is recorded in a queue keyed by
 * sound type and clip name, and the stop, pause, fade and volume methods walk those queues to
 * reach sources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundPool
{
	/// <summary>
	/// Each type selects a per-clip cap and a volume key in Initialize; LOOP and FX_LOOP also make
	/// their sources loop.
	/// </summary>
	public enum SoundType{
		NO_REPEAT,
		EXPLOTION,
		ARROWTHROW,
		ENEMY_THROWABLE,
		GUI,
		LOOP,
		DROP,
		DEFAULT,
		FX_LOOP,
		FX_THUNDER,
		MUSIC_ONE	
	}		
	
	/// <summary>
	/// Relative Resources folders that Initialize turns into prefixes, so they must be set before
	/// it runs.
	/// </summary>
	public static string path = "Sounds";
    public static string levelsSubPath = "LevelMusic";
    public static List<string> onInitLoadSoundsPaths = new List<string>();
    public static List<string> onMenuLoadSoundsPaths = new List<string>();

    /// <summary>
    /// False while LoadSounds is working through its folders, true once it has finished.
    /// </summary>
    private static bool loadComplete = false;

    private static GameObject soundPoolGO = null;
    /// <summary>
    /// Full folder paths already loaded, so asking LoadSounds for the same folder again loads
    /// nothing.
    /// </summary>
    private static List<string> loadedFolders = new List<string>();
    /// <summary>
    /// Maps each sound type to the PlayerPrefs key that holds its volume.
    /// </summary>
    private static Dictionary<SoundType, string> volumeTable = null;
    /// <summary>
    /// Null until Initialize runs, which is what the Initialized property checks.
    /// </summary>
    private static Dictionary<string, AudioClip> soundTable = null;
    /// <summary>
    /// Per-clip limit on tracked sources for each type; a queue that grows past it loses its oldest
    /// entry.
    /// </summary>
    private static Dictionary<SoundType, int> soundTypeRepetitions = null;
    
    /// <summary>
    /// Type, then clip name, to the sources played for that clip in play order, oldest at the
    /// front.
    /// </summary>
    private static Dictionary<SoundType, Dictionary<string, Queue<AudioSource>>> playedAudioSources = null;
    /// <summary>
    /// Sources paused by PauseAllSounds that UnpauseAllSounds will resume.
    /// </summary>
    private static List<AudioSource> pauseSources = new List<AudioSource>();

    public static bool LoadComplete
    {
        get { return loadComplete; }
    }

    public static void Initialize()
    {
        if (Initialized)
            return;

        // The guard above keeps these appends to a single run; with the defaults path becomes
        // "Sounds/" and levelsSubPath "Sounds/LevelMusic/".
        path += "/";
        levelsSubPath = path + levelsSubPath + "/";

        soundTable = new Dictionary<string, AudioClip>();
        soundTypeRepetitions = new Dictionary<SoundType, int>();
        
        // Example: a fifth NO_REPEAT source of one clip pushes its queue past 4, so the oldest is
        // evicted; LOOP keeps only one source per clip.
        soundTypeRepetitions.Add(SoundType.NO_REPEAT, 4);
		soundTypeRepetitions.Add(SoundType.EXPLOTION, 10);
        soundTypeRepetitions.Add(SoundType.ARROWTHROW, 15);
		soundTypeRepetitions.Add(SoundType.ENEMY_THROWABLE, 2);
        soundTypeRepetitions.Add(SoundType.GUI, 5);
		soundTypeRepetitions.Add(SoundType.LOOP, 1);
        soundTypeRepetitions.Add(SoundType.DROP, 2);
        soundTypeRepetitions.Add(SoundType.DEFAULT, 2);
		soundTypeRepetitions.Add(SoundType.FX_THUNDER, 2);
		soundTypeRepetitions.Add(SoundType.FX_LOOP, 5);
		soundTypeRepetitions.Add(SoundType.MUSIC_ONE, 2);
        

        // Every type maps to either the effects or the music setting, which GetVolume reads when a
        // sound starts.
        volumeTable = new Dictionary<SoundType, string>();
        volumeTable.Add(SoundType.GUI, "EffectsVolume");
        volumeTable.Add(SoundType.EXPLOTION, "EffectsVolume");
        volumeTable.Add(SoundType.ENEMY_THROWABLE, "EffectsVolume");
        volumeTable.Add(SoundType.ARROWTHROW, "EffectsVolume");
        volumeTable.Add(SoundType.NO_REPEAT, "EffectsVolume");
        volumeTable.Add(SoundType.LOOP, "MusicVolume");
        volumeTable.Add(SoundType.DROP, "EffectsVolume");
        volumeTable.Add(SoundType.DEFAULT, "EffectsVolume");
		volumeTable.Add(SoundType.FX_THUNDER, "EffectsVolume");
		volumeTable.Add(SoundType.FX_LOOP, "EffectsVolume");
		volumeTable.Add(SoundType.MUSIC_ONE, "MusicVolume");

        playedAudioSources = new Dictionary<SoundType, Dictionary<string, Queue<AudioSource>>>();
    }
    // *************************
    // Carga el tema del nivel al empezar este
    // *************************
    public static void LoadSoundForLevel(string levelMusicName)
    {
        // Adds only if the name is not already a key; the loaded clip is stored under its asset
        // name, which UnloadSoundForLevel later removes.
        if (!soundTable.ContainsKey(levelMusicName))
        {
            var levelMusic = Resources.Load(levelsSubPath + levelMusicName, typeof(AudioClip));
            soundTable.Add(levelMusic.name, levelMusic as AudioClip);
        }
    }

    public static void UnloadSoundForLevel(string levelMusicName)
    {
        // Only the table entry is removed; sources already playing the clip keep playing and stay
        // queued.
        if (soundTable.ContainsKey(levelMusicName))
        {
            soundTable.Remove(levelMusicName);
        }
    }

    /// <summary>
    /// Coroutine that loads every clip in each listed folder under path, waiting one frame after
    /// each newly loaded folder; with the default path the subpath "UI" loads from "Sounds/UI".
    /// </summary>
    public static IEnumerator LoadSounds(List<string> soundsSubPaths)
    {
        loadComplete = false;
        string finalPath = string.Empty;
        foreach (string subPath in soundsSubPaths)
        {
            finalPath = path + subPath;
            if (!loadedFolders.Contains(finalPath))
            {
                foreach (var sound in Resources.LoadAll(finalPath, typeof(AudioClip)))
                {
                    // Dictionary.Add throws when a clip name is already a key, so clip names must
                    // be unique across all loaded folders and level music.
                    soundTable.Add(sound.name, sound as AudioClip);
                }
                // A folder is marked loaded only after all of its clips were added.
                loadedFolders.Add(finalPath);
                yield return null;
            }
        }

        // Reached only when every folder is done; an exception above leaves this false.
        loadComplete = true;
    }

    public static void PlaySound(string soundName, SoundType type)
    {
        if (!Initialized)
            return;

        // Unknown names are ignored; otherwise a new object is built and queued, which may destroy
        // an older source of the same clip and type.
        if (soundTable.ContainsKey(soundName))
        {
            GameObject aObject = CreateAudioSourceGO(soundName, type, soundTable[soundName]);
            PlayAudioSourceOnQueue(aObject.GetComponent<AudioSource>(), type);
        }
    }

    /// <summary>
    /// Skips playback when this clip already has its full quota of live sources of this type. The
    /// outer else branch only applies when the type has never been played. A known type with an
    /// untracked clip name plays the clip.
    /// </summary>
    public static void PlaySoundContinue(string soundName, SoundType type)
    {
        if (!Initialized)
            return;
       
        if (playedAudioSources.ContainsKey(type))
        {
            Dictionary<string, Queue<AudioSource>> sourcesInType = playedAudioSources[type];

            if (sourcesInType.ContainsKey(soundName))
            {
                Queue<AudioSource> sources = sourcesInType[soundName];
                int queuedCount = sources.Count;
                // Rebuilds the queue in order without entries whose objects were destroyed, since
                // a destroyed Unity object compares equal to null; otherwise dead sources would
                // count against the cap.
                for (int i = 0; i < queuedCount; i++)
                {
                    AudioSource queued = sources.Dequeue();
                    if (queued != null)
                        sources.Enqueue(queued);
                }
                // Example: with the GUI cap of 5 and five live sources nothing plays; with four, a
                // fifth is created.
                if (sources.Count < soundTypeRepetitions[type])
                {
                    if (soundTable.ContainsKey(soundName))
                    {
                        GameObject aObject = CreateAudioSourceGO(soundName, type, soundTable[soundName]);
                        PlayAudioSourceOnQueue(aObject.GetComponent<AudioSource>(), type);
                    }
                }
            }
            else if (soundTable.ContainsKey(soundName))
            {
                GameObject aObject = CreateAudioSourceGO(soundName, type, soundTable[soundName]);
                PlayAudioSourceOnQueue(aObject.GetComponent<AudioSource>(), type);
            }
        }
        else if (soundTable.ContainsKey(soundName))
        {
            GameObject aObject = CreateAudioSourceGO(soundName, type, soundTable[soundName]);
            PlayAudioSourceOnQueue(aObject.GetComponent<AudioSource>(), type);
        }
    }

    /// <summary>
    /// Tracks and plays a source the caller already owns, keyed by its clip's name, so the clip
    /// must be set. When the cap is exceeded the oldest source is only stopped, not destroyed, and
    /// the loop flag is forced on or off by type.
    /// </summary>
    public static void PlaySound(AudioSource audioSource, SoundType type)
    {
        if (!Initialized)
            return;

        if (!playedAudioSources.ContainsKey(type))
        {
            playedAudioSources.Add(type, new Dictionary<string, Queue<AudioSource>>());
        }
        Dictionary<string, Queue<AudioSource>> sourcesInType = playedAudioSources[type];

        if (!sourcesInType.ContainsKey(audioSource.clip.name))
        {
            sourcesInType.Add(audioSource.clip.name, new Queue<AudioSource>());
        }
        if (sourcesInType[audioSource.clip.name] != null)
        {
            Queue<AudioSource> sources = sourcesInType[audioSource.clip.name];

            // Enqueued before the cap check, so with the LOOP cap of 1 a second call stops the
            // first source and leaves only the new one queued.
            sources.Enqueue(audioSource);

            if (soundTypeRepetitions[type] < sources.Count)
            {
                AudioSource src = sources.Dequeue();
                if (src != null)
                {
                    src.Stop();
                }
            }

			if ( type == SoundType.LOOP || type == SoundType.FX_LOOP )
				audioSource.loop = true;
			else
				audioSource.loop = false;
			
			
            audioSource.volume = GetVolume(type);
            audioSource.Play();
        }
    }

    public static void StopAllSounds()
    {
        if (!Initialized)
            return;

        // Sources are stopped but stay in their queues, so they still count toward caps and remain
        // reachable by later calls.
        foreach (SoundType type in playedAudioSources.Keys)
        {
            Dictionary<string, Queue<AudioSource>> sourcesInType = playedAudioSources[type];
            foreach (string soundKey in sourcesInType.Keys)
            {
                foreach (AudioSource source in sourcesInType[soundKey])
                {
                    if (source != null && source.isPlaying)
                    {
                        source.Stop();
                    }
                }
            }
        }
    }

    public static void PauseAllSounds()
    {
        if (!Initialized)
            return;

        foreach (SoundType type in playedAudioSources.Keys)
        {
            Dictionary<string, Queue<AudioSource>> sourcesInType = playedAudioSources[type];
            foreach (string soundKey in sourcesInType.Keys)
            {
                foreach (AudioSource source in sourcesInType[soundKey])
                {
                    if (source != null && source.isPlaying)
                    {
                        source.Pause();
                        // Only sources playing at this moment are remembered, so UnpauseAllSounds
                        // resumes just those and not ones already stopped.
                        pauseSources.Add(source);
                    }
                }
            }
        }
    }

    public static void UnpauseAllSounds()
    {
        // Needs no Initialized check because pauseSources exists from class load; sources
        // destroyed while paused are skipped.
        foreach (AudioSource source in pauseSources) {
            if (source != null) {
                source.Play();
            }
        }
        // Emptied so a later call does not restart the same sources again.
        pauseSources.Clear();
    }

    public static void StopTypeSoundsFading(SoundType soundType, float fadeOutTime)
    {
        if (!Initialized)
            return;

        // Nothing to stop if no sound of this type has ever been played.
        if (!playedAudioSources.ContainsKey(soundType))
            return;
        Dictionary<string, Queue<AudioSource>> sourcesInType = playedAudioSources[soundType];

        foreach (string name in sourcesInType.Keys)
        {
            foreach (AudioSource source in sourcesInType[name])
            {
                if (source != null && source.isPlaying)
                {
                    // CreateAudioSourceGO always adds a FadeAudioSource; a caller-owned source
                    // passed to PlaySound without one is stopped at once.
                    FadeAudioSource fader = source.GetComponent<FadeAudioSource>();
                    if (fader != null)
                    {
                        fader.fadeOutTime = fadeOutTime;
                        fader.FadeOut();
                    }
                    else
                    {
                        source.Stop();
                    }
                }
            }
        }
    }

    public static void StopAllSoundsFading(float fadeOutTime)
    {
        if (!Initialized)
            return;

        // Applies the per-type fade to every type that has ever been played.
        foreach (SoundType soundType in playedAudioSources.Keys)
        {
            StopTypeSoundsFading(soundType, fadeOutTime);
        }
    }

    public static void StopOneSound(float fadeOutTime, string clipName)
    {
        if (!Initialized)
            return;

        // Every type is searched, so a clip played under several types is faded in all of them.
        foreach (SoundType type in playedAudioSources.Keys)
        {
            Dictionary<string, Queue<AudioSource>> sourcesInType = playedAudioSources[type];

            if (sourcesInType.ContainsKey(clipName))
            {
                Queue<AudioSource> sources = sourcesInType[clipName];

                foreach (AudioSource source in sources)
                {
                    if (source != null && source.isPlaying)
                    {
                        FadeAudioSource fader = source.GetComponent<FadeAudioSource>();
                        if (fader != null)
                        {
                            fader.fadeOutTime = fadeOutTime;
                            fader.FadeOut();
                        }
                        else
                        {
                            source.Stop();
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Same search as StopOneSound, but each fader is asked to StopWhenFinish instead of FadeOut;
    /// sources without a fader stop immediately.
    /// </summary>
    public static void StopOneSoundWhenFinish(float fadeOutTime, string clipName)
    {
        if (!Initialized)
            return;

        foreach (SoundType type in playedAudioSources.Keys)
        {
            Dictionary<string, Queue<AudioSource>> sourcesInType = playedAudioSources[type];

            if (sourcesInType.ContainsKey(clipName))
            {
                Queue<AudioSource> sources = sourcesInType[clipName];

                foreach (AudioSource source in sources)
                {
                    if (source != null && source.isPlaying)
                    {
                        FadeAudioSource fader = source.GetComponent<FadeAudioSource>();
                        if (fader != null)
                        {
                            fader.fadeOutTime = fadeOutTime;
                            fader.StopWhenFinish();
                        }
                        else
                        {
                            source.Stop();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// StopWhenFinish counterpart of StopAllSoundsFading, covering every clip of every type.
    /// </summary>
    public static void StopAllSoundsWhenFinish(float fadeOutTime)
    {
        if (!Initialized)
            return;

        foreach (SoundType type in playedAudioSources.Keys)
        {
            Dictionary<string, Queue<AudioSource>> sourcesInType = playedAudioSources[type];

            foreach (string soundName in sourcesInType.Keys)
            {
                Queue<AudioSource> sources = sourcesInType[soundName];

                foreach (AudioSource source in sources)
                {
                    if (source != null && source.isPlaying)
                    {
                        FadeAudioSource fader = source.GetComponent<FadeAudioSource>();
                        if (fader != null)
                        {
                            fader.fadeOutTime = fadeOutTime;
                            fader.StopWhenFinish();
                        }
                        else
                        {
                            source.Stop();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Volume is otherwise applied only when a sound starts, so this reads the setting once per
    /// type and writes it to every tracked source, stopped or paused ones included.
    /// </summary>
    public static void UpdateVolume()
    {
        if (!Initialized)
            return;

        foreach (SoundType type in playedAudioSources.Keys)
        {
            float volume = GetVolume(type);
            Dictionary<string, Queue<AudioSource>> sourcesInType = playedAudioSources[type];
            foreach (string soundKey in sourcesInType.Keys)
            {
                foreach (AudioSource source in sourcesInType[soundKey])
                {
                    if (source != null)
                    {
                        source.volume = volume;
                    }
                }
            }
        }
    }
    // *************************
    // PRIVATE FUNCTIONS
    // *************************
    private static void PlayAudioSourceOnQueue(AudioSource audioSource, SoundType type)
    {
        if (!playedAudioSources.ContainsKey(type))
        {
            playedAudioSources.Add(type, new Dictionary<string, Queue<AudioSource>>());
        }
        Dictionary<string, Queue<AudioSource>> sourcesInType = playedAudioSources[type];

        if (!sourcesInType.ContainsKey(audioSource.clip.name))
        {
            sourcesInType.Add(audioSource.clip.name, new Queue<AudioSource>());
        }

        if (sourcesInType[audioSource.clip.name] != null)
        {
            Queue<AudioSource> sources = sourcesInType[audioSource.clip.name];

            audioSource.volume = GetVolume(type);
            audioSource.Play();

            sources.Enqueue(audioSource);

            if (soundTypeRepetitions[type] < sources.Count)
            {
                AudioSource src = sources.Dequeue();
                // The oldest entry may already have been destroyed elsewhere, which Unity reports
                // as null.
                if (src != null && src.gameObject != null)
                {
                    UnityEngine.Object.Destroy(src.gameObject);
                }
            }
        }
        else
        {
            UnityEngine.Object.Destroy(audioSource.gameObject);
        }
    }

    /// <summary>
    /// Falls back to the DEFAULT type's key for a type missing from the table; PlayerPrefs.GetFloat
    /// returns 0 for a key never saved, so an unset setting plays at zero volume.
    /// </summary>
    private static float GetVolume(SoundType type)
    {
        if (volumeTable.ContainsKey(type))
        {
            return PlayerPrefs.GetFloat(volumeTable[type]);
        }
        return PlayerPrefs.GetFloat(volumeTable[SoundType.DEFAULT]);
    }

    /// <summary>
    /// The GameObject is named after the sound; queue keys use the clip's name, which matches
    /// because soundTable keys are the clips' own names.
    /// </summary>
    private static GameObject CreateAudioSourceGO(string soundName, SoundType type, AudioClip audioClip)
    {
        GameObject go = new GameObject(soundName);

        go.AddComponent<AutoDestroySoundObject>();

        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = audioClip;

        go.AddComponent<FadeAudioSource>();
		
		// LOOP types loop from creation; the queue helper then sets only volume and starts
		// playback.
		if ( type == SoundType.LOOP || type == SoundType.FX_LOOP ) 
			source.audio.loop = true;
		
        return go;
    }

    /// <summary>
    /// True once Initialize has created the clip table.
    /// </summary>
    private static bool Initialized { get { return soundTable != null; } }
}
