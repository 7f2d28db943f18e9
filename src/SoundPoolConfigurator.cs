/*
 * Copies inspector settings into SoundPool's static fields, initializes it and starts loading the
 * startup folders; the fields must be set before Initialize, which turns them into path prefixes
 * on its first call only.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundPoolConfigurator : MonoBehaviour
{
    public string path = "Sounds";
    public string levelsSubPath = "LevelMusic";
    public List<string> onInitLoadSoundsPaths = new List<string>();
    public List<string> onMenuLoadSoundsPaths = new List<string>();

    void Awake()
    {
        useGUILayout = false;
        SoundPool.path = path;
        SoundPool.levelsSubPath = levelsSubPath;
        SoundPool.onInitLoadSoundsPaths = onInitLoadSoundsPaths;
        SoundPool.onMenuLoadSoundsPaths = onMenuLoadSoundsPaths;
        SoundPool.Initialize();

        StartCoroutine(SoundPool.LoadSounds(SoundPool.onInitLoadSoundsPaths));

    }
}
