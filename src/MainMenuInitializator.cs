/*
 * Gathers the child LevelDetail components for the GameController and, in a coroutine, loads the
 * menu sounds before setting the listener volume and marking itself loaded.
 */
using UnityEngine;
using System.Collections;

public class MainMenuInitializator : MonoBehaviour 
{ 
	private bool loaded = false;
	public bool IsLoaded {
		get { return loaded;}
	}

	private LevelDetail[] levelArray;

    // Soundstatic members
    public float maxVolume = 1;

    // Use this for initialization
    private void Awake () 
	{
        useGUILayout = false;
	
		levelArray = transform.GetComponentsInChildren<LevelDetail>();
		
		StartCoroutine(CheckForEndMenuSoundsLoad());
		
		GameController.GetInstance().LevelDetailArray = levelArray;
    }
	
	private IEnumerator CheckForEndMenuSoundsLoad()
	{
		// IsLoaded stays false until this nested loading coroutine completes.
		yield return (StartCoroutine(SoundPool.LoadSounds(SoundPool.onMenuLoadSoundsPaths)));
        AudioListener.volume = maxVolume;

		loaded = true;
		
	}
}
