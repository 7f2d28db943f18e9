// Tests of the boot from the first scene to the main menu and the services it
// starts: the prefab registry, the language and the sounds, through the
// project's classes on the engine stand-in with the data shipped in src/Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static MenuScene;

/// <summary>
/// xUnit makes a new instance for each test, so the constructor's resets run before every test and
/// Dispose removes that test's folder after it; the statics reset here are shared, which is why
/// tests must not run side by side.
/// </summary>
public class BootTests : IDisposable
{
	/// <summary>
	/// The GUID in "N" form is 32 hex digits with no dashes, so each test instance gets its own
	/// folder name.
	/// </summary>
	readonly string folder = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N"));

	// A fresh engine and data folder; the statics a run fills once are emptied, so the boot fills them.
	public BootTests()
	{
		FreshEngine(folder);
		// These are private statics reached by reflection: nulling them and clearing the
		// loaded-folders list makes the next boot or load build them again. If one of these fields
		// is renamed, GetField returns null and the constructor throws, failing every test in the
		// class.
		typeof(AchievementController).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(Lang).GetField("langDictionary", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(SoundPool).GetField("soundTable", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		((IList)typeof(SoundPool).GetField("loadedFolders", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	public void Dispose()
	{
		Drop(folder);
	}

	// A registry that has loaded every kind.
	static PrefabManager LoadedRegistry()
	{
		// The object is activated before Init and InitLoad are called.
		PrefabManager manager = PrefabManagerObject();
		manager.gameObject.SetActive(true);
		manager.Init();
		manager.InitLoad();
		// FramesUntil steps frames until LoadComplete is true; if it is already true, no frame
		// runs.
		FramesUntil(() => manager.LoadComplete);
		return manager;
	}

	// Unloads the registry and waits until it says so.
	static void Unload(PrefabManager manager)
	{
		// The flag is captured by the handler, so the wait below sees the event however late it
		// comes.
		bool unloaded = false;
		Action onUnload = () => { unloaded = true; };
		// The handler is added before UnloadPrefabs, so an event raised during that call is not
		// missed.
		PrefabManager.OnUnloadEndedEvent += onUnload;
		try {
			manager.UnloadPrefabs();
			FramesUntil(() => unloaded);
		} finally {
			// The event is static, so a handler left on it would outlive this test and run again
			// in later ones; the finally block removes it even when the wait fails.
			PrefabManager.OnUnloadEndedEvent -= onUnload;
		}
	}

	/// <summary>
	/// Each entry of Loaders is a path followed by prefab names; l[1..] takes every name after the
	/// path.
	/// </summary>
	static PrefabManager PrefabManagerObject()
	{
		PrefabLoad loader = null;
		foreach (string[] l in Loaders) {
			// The first loader makes the "PrefabManager" object, and each later one is added as
			// one more PrefabLoad on that same object. Loaders needs at least one entry, or loader
			// is still null at the return.
			loader = loader == null ? Make<PrefabLoad>("PrefabManager") : loader.gameObject.AddComponent<PrefabLoad>();
			loader.path = l[0];
			loader.prefabNames = new List<string>(l[1..]);
		}
		// The manager goes on the same object as all its loaders.
		return loader.gameObject.AddComponent<PrefabManager>();
	}

	static SoundPoolConfigurator SoundsObject()
	{
		SoundPoolConfigurator sounds = Make<SoundPoolConfigurator>("SoundPoolConfigurator");
		// Only the GUI sound folder is loaded, which holds the sound played in the sound test.
		sounds.onInitLoadSoundsPaths = new List<string> { "GUI" };
		return sounds;
	}

	static void FramesUntil(Func<bool> done)
	{
		// The condition is checked before each frame. 600 frames of 1/30 s give 20 seconds of
		// engine time.
		for (int i = 0; i < 600 && !done(); i++) {
			EngineHost.Frame(1f / 30f);
		}
		// A condition that never held fails the test here and not inside the loop.
		Assert.True(done());
	}

	[Fact]
	public void BootGoesFromTheFirstSceneToTheMainMenuWithEverythingLoaded()
	{
		// The values service does not answer: the boot does not wait for it.
		EngineHost.WwwHostMap["values.example"] = "127.0.0.1:" + FreePort();
		// This is set to 1 so that the later check for 0 shows the boot wrote the flag.
		PlayerPrefs.SetInt("TutorialOn", 1);
		List<string> scenes = new List<string>();
		// The hook builds the first scene's objects only when "0_init" loads. Every other level is
		// only recorded.
		EngineHost.LoadLevelHook = name => {
			scenes.Add(name);
			if (name != "0_init") {
				return;
			}
			SoundPoolConfigurator sounds = SoundsObject();
			ValuesManager values = Make<ValuesManager>("ValuesManager");
			values.PRICES_URL = "http://values.example/values.php";
			SGController gui = Make<SGController>("SGController");
			InitScene init = Make<InitScene>("InitScene");
			init.prefabManager = PrefabManagerObject();
			init.valuesManager = values;
			// Both images fill their parent; only Splash starts active.
			foreach (string image in new[] { "Splash", "Loading" }) {
				SGImage sg = Make<SGImage>(image);
				sg.transform.parent = gui.transform;
				sg.properties = new SGObject.Properties { parentSize = true };
				sg.guiPositions = new SGObject.GuiPositions();
				sg.guiSizes = new SGObject.GuiSizes();
				sg.gameObject.SetActive(image == "Splash");
				if (image == "Splash") {
					init.splashImage = sg;
				} else {
					init.loadingImage = sg;
				}
			}
			// The components are activated together only after every reference between them has
			// been assigned.
			foreach (Component c in new Component[] { sounds, init.prefabManager, values, gui, init }) {
				c.gameObject.SetActive(true);
			}
		};

		// Adding QualityInitSet to a new object starts the boot; scenes records each level it
		// loads.
		new GameObject("QualityInitSet").AddComponent<QualityInitSet>();
		FramesUntil(() => scenes.Contains("1_MainMenu"));

		// Exactly these two levels are loaded, in this order, with none between them.
		Assert.Equal(new[] { "0_init", "1_MainMenu" }, scenes.ToArray());
		Assert.Empty(EngineHost.Errors);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Equal(0, PlayerPrefs.GetInt("TutorialOn"));
		Assert.Equal("New game", Lang.getText("INITCONTROLLER_NEWGAME_LABEL"));
		Assert.True(SoundPool.LoadComplete);
		Assert.Equal(26, AchievementController.GetInstance().GetAchievements().Count);
		Assert.False(((Achievement)AchievementController.GetInstance().GetAchievements()["ACHIEVEMENTS_NAME_BADPULSE"]).IsUnlocked());

		// The managers are kept into the main menu with their tables built.
		Assert.True(PrefabManager.Instance.LoadComplete);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(ValuesManager)));
		// InitScene belongs to the first scene only and is gone once the menu has loaded.
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(InitScene)));
		Assert.Equal("NormalArrow", PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.ARROW, Item.TYPE.NORMAL_0).name);
		Assert.Equal("BoneBow", PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.BOW, Item.TYPE.BONE_BOW).name);
		Assert.Equal("SoftLeatherBracer", PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.BRACER, Item.TYPE.SOFT_LEATHER_BRACER).name);
		Assert.Equal(4, PrefabManager.Instance.GetPrefabsTable(PrefabManager.GameElement.ENEMY).Count);
	}

	[Fact]
	public void PrefabRegistryLooksUpEachKindByTypeAndUnloadsUntilInitAgain()
	{
		PrefabManager manager = LoadedRegistry();

		Assert.Equal(Item.TYPE.HORUS_BOW, manager.GetPrefabItem(PrefabManager.GameElement.BOW, Item.TYPE.HORUS_BOW).GetComponent<Bow>().type);
		// A type with no prefab in its table gives null rather than an exception.
		Assert.Null(manager.GetPrefabItem(PrefabManager.GameElement.ARROW, Item.TYPE.ICE));
		Assert.Equal("FireTower", manager.GetPrefabTower(Towers.TYPE.FIRE_0).name);
		Assert.Equal("Barricade", manager.GetPrefabStrategic(StrategicObject.TYPE.BARRICADE).name);
		Assert.Equal("HealthPotion", manager.GetPrefabPotion(Potion.TYPE.HEALTH).name);
		Assert.Equal("AllBows", manager.GetPrefabItem(PrefabManager.GameElement.SPECIAL, Item.TYPE.ALL_BOWS).name);
		// The enemy table reads the four enemy lists.
		Assert.Equal("Medieval", manager.GetPrefabEnemy(EnemyIAController.ENEMY_TYPE.SMALL_MEDIEVAL).name);
		Assert.Equal("Fraile", manager.GetPrefabEnemy(EnemyIAController.ENEMY_TYPE.SPECIAL_FRAILE).name);

		Unload(manager);
		// After the unload the tables are gone, so the lookup of a kind throws instead of
		// returning an empty table.
		Assert.Throws<KeyNotFoundException>(() => manager.GetPrefabsTable(PrefabManager.GameElement.BOW));
		Assert.Null(manager.prefabLoaders);

		// One kind loaded again after Init: its table is built before the caller hears of it.
		manager.Init();
		GameObject bow = null;
		// The callback reads the table itself, so bow becomes non-null only if the table was built
		// before the callback ran.
		manager.LoadPrefabs(PrefabManager.GameElement.BOW, () => { bow = manager.GetPrefabItem(PrefabManager.GameElement.BOW, Item.TYPE.BONE_BOW); });
		FramesUntil(() => bow != null);
		Assert.Equal("BoneBow", bow.name);
	}

	// After an unload the registry reports no load, and the editor load (a level played straight)
	// builds every table again, SPECIAL too.
	[Fact]
	public void PrefabRegistryLoadsAgainInTheEditorAfterAnUnload()
	{
		PrefabManager manager = LoadedRegistry();
		Unload(manager);
		Assert.False(manager.LoadComplete);

		// The editor load completes within this call: LoadComplete is checked with no frame in
		// between.
		manager.LoadAllPrefabsInEditor();
		Assert.True(manager.LoadComplete);
		Assert.Equal("BoneBow", manager.GetPrefabItem(PrefabManager.GameElement.BOW, Item.TYPE.BONE_BOW).name);
		Assert.Equal("AllBows", manager.GetPrefabItem(PrefabManager.GameElement.SPECIAL, Item.TYPE.ALL_BOWS).name);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void LanguageGivesTheTextsOfItsLanguageAndMarksAMissingKey()
	{
		TextAsset pack = (TextAsset)Resources.Load("LangPack", typeof(TextAsset));
		Lang.initialize(pack, "eng");
		// Only the first initialize counts.
		Lang.initialize(pack, "esp");

		Assert.Equal("eng", Lang.getLanguage());
		Assert.Equal("Hard", Lang.getText("GAME_DIFFICULTY_HARD"));
		// A missing key comes back as the key with "!" in front of it.
		Assert.Equal("!NO_SUCH_KEY", Lang.getText("NO_SUCH_KEY"));
		// A message of several pages: every key that holds the given one, in the pack's order.
		string[] pages = Lang.getTextArray("TUTORIAL_LEVEL01_MESSAGE01");
		Assert.Equal(2, pages.Length);
		Assert.Equal(Lang.getText("TUTORIAL_LEVEL01_MESSAGE01_1"), pages[0]);
		Assert.Equal(Lang.getText("TUTORIAL_LEVEL01_MESSAGE01_2"), pages[1]);
		// An unknown key gives an empty array, not null.
		Assert.Empty(Lang.getTextArray("NO_SUCH_KEY"));
	}

	[Fact]
	public void SoundsPlayByNameAtTheVolumeOfTheirKind()
	{
		// The volumes are set before SoundPool loads, and each kind of sound is expected to play
		// at its own one.
		PlayerPrefs.SetFloat("EffectsVolume", 0.25f);
		PlayerPrefs.SetFloat("MusicVolume", 0.75f);
		SoundsObject().gameObject.SetActive(true);
		FramesUntil(() => SoundPool.LoadComplete);

		SoundPool.PlaySound("GUI_AchievementPopup", SoundPool.SoundType.GUI);
		// The LOOP kind gives a looping source at the music volume, and the GUI kind a one-shot
		// source at the effects volume.
		SoundPool.PlaySound("GUI_AchievementPopup", SoundPool.SoundType.LOOP);
		// An unknown name makes no source, which is why exactly two are found below.
		SoundPool.PlaySound("NoSuchSound", SoundPool.SoundType.GUI);

		List<AudioSource> played = new List<AudioSource>();
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource))) {
			played.Add(source);
		}
		Assert.Equal(2, played.Count);
		AudioSource effect = played.Find(s => !s.loop);
		AudioSource music = played.Find(s => s.loop);
		Assert.Equal("GUI_AchievementPopup", effect.gameObject.name);
		Assert.Equal("GUI_AchievementPopup", effect.clip.name);
		Assert.True(effect.isPlaying);
		Assert.Equal(0.25f, effect.volume);
		Assert.Equal(0.75f, music.volume);
		Assert.True(music.isPlaying);
	}
}
