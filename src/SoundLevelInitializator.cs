/*
 * Sets the listener volume and starts the level music; on the last level the intro plays first.
 */
using UnityEngine;

public class SoundLevelInitializator: MonoBehaviour {

    //  Soundstatic members
    public float maxVolume = 1;
	
	private void Awake() 
	{
        useGUILayout = false;
    }

    void Start()
    {
        //  Main Theme Play
        AudioListener.volume = maxVolume;

		if (LevelController.GetInstance().IsLastLevel()) {
			LevelController.GetInstance().PlayLevelMusicIntro();
			// SecondarySound then starts the regular level music after effectsMusic's length in
			// seconds.
			Invoke("SecondarySound", LevelController.GetInstance().effectsMusic.length);
		} else {
			LevelController.GetInstance().PlayLevelMusic();
		}
	}
	
	private void SecondarySound() {
		LevelController.GetInstance().PlayLevelMusic();
	}
}
