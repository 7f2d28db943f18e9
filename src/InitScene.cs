/*
 * Boots the game from its first scene. It keeps the prefab and value managers alive across scene
 * loads and starts their loading along with the language pack. Each frame it then waits for
 * prefabs and sounds to finish before loading the main menu scene. Meanwhile it swaps the splash
 * image for the loading image once SPLASHTIME seconds have passed.
 */
using UnityEngine;
using System.Collections;

public class InitScene : MonoBehaviour
{
    public const int SPLASHTIME = 4;
    public string sceneToLoadName = "1_MainMenu";
    public bool splashFinished = false;

    public SGImage splashImage = null;
    public SGImage loadingImage = null;
    public PrefabManager prefabManager = null;
    public ValuesManager valuesManager = null;

    private bool onLoad = false;

    private float timer = 0f;
    private bool splashShowed = false;
    private bool gameInitialized = false;

    #region Initializers

    void Awake()
    {
        useGUILayout = false;
    }

    void Start()
    {
        onLoad = false;

        DontDestroyOnLoad(valuesManager.gameObject);
        DontDestroyOnLoad(prefabManager.gameObject);

        prefabManager.Init();
        prefabManager.InitLoad();
        valuesManager.InitLoad();

        // The tutorial flag is reset to 0 on every launch.
        PlayerPrefs.SetInt("TutorialOn", 0);
        AchievementController.GetInstance();
        Lang.initialize(Resources.Load("LangPack", typeof(TextAsset)) as TextAsset, "eng");
    }

    #endregion

    #region Updaters

    void Update()
    {
        if(gameInitialized)
            return;

        // onLoad and gameInitialized stop the scene load from starting twice. Once they are set,
        // later frames return at the top, so the splash-to-loading swap happens only if loading
        // takes longer than SPLASHTIME.
        if (prefabManager.LoadComplete && SoundPool.LoadComplete && !onLoad)
        {
            onLoad = true;
            StartCoroutine(OnLoadGUI(sceneToLoadName));
            gameInitialized = true;
        }

        if(!splashShowed && timer > SPLASHTIME)
        {
            splashShowed = true;
            splashImage.Hide();
            loadingImage.Show();
        }else
        {
            timer += Time.deltaTime;
        }
    }

    #endregion

    #region Coroutines

    /// <summary>
    /// Yields one frame at a time until Application.isLoadingLevel turns false.
    /// </summary>
    IEnumerator OnLoadGUI(string sceneName)
    {
        Application.LoadLevel(sceneName);

        while (Application.isLoadingLevel)
        {
            yield return null;
        }
    }

    #endregion
}
