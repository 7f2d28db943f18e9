// The host's part of the start (engine scenes are not written): the first scene holds
// QualityInitSet; "0_init" is filled as that scene holds its objects; frames run until the game
// asks for "1_MainMenu". Setting: VALUES_URL, the values service (ValuesManager.PRICES_URL).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs the game's start without engine scenes. The level-load hook records each requested scene in
/// the shared static scene, and builds the "0_init" objects when that scene is asked for. Frames
/// then run until the menu scene is requested, and a short wait gives the values service time to
/// answer. Last, it prints the loaded prefabs, values, language, achievements and sounds. FillInit
/// creates every object inactive through Make, sets its fields and only then activates it, so each
/// Awake sees the fields already filled.
/// </summary>
internal static class Program
{
	// The PrefabLoad components in PrefabManager.GameElement order; the last four are the enemy lists.
	static readonly string[][] loaders = {
		new[] { "ARROW", "Prefabs/Items/Arrows/", "NormalArrow", "FireArrow" },
		new[] { "BOW", "Prefabs/Items/Bows/", "BoneBow", "HorusBow" },
		new[] { "BRACER", "Prefabs/Items/Bracers/", "SoftLeatherBracer", "HardLeatherBracer" },
		new[] { "TOWER", "Prefabs/Towers/", "FireTower", "FireTower2" },
		new[] { "STRATEGIC", "Prefabs/Strategic/", "Barricade", "ExplosiveBarrel", "Mushroom" },
		new[] { "POTION", "Prefabs/Potions/", "HealthPotion", "FirePotion" },
		new[] { "SPECIAL", "Prefabs/Items/Special/", "AllBows", "AllBracers" },
		new[] { "ENEMY", "Prefabs/Enemies/", "Medieval" },
		new[] { "ENEMY", "Prefabs/Enemies/", "LegionarioRomano" },
		new[] { "ENEMY", "Prefabs/Enemies/", "Vikingo" },
		new[] { "ENEMY", "Prefabs/Enemies/", "Fraile" },
	};

	/// <summary>
	/// Null until the first request; the loop in Main stops once it reads "1_MainMenu".
	/// </summary>
	static string scene;

	static void Main()
	{
		// An unset VALUES_URL falls back to the local address.
		string valuesUrl = Environment.GetEnvironmentVariable("VALUES_URL") ?? "http://127.0.0.1:8090/values.php";
		// FillInit runs inside the hook, so the "0_init" objects exist before the next frame runs.
		EngineHost.LoadLevelHook = name => {
			scene = name;
			Console.WriteLine("Scene asked for: " + name);
			if (name == "0_init") {
				FillInit(valuesUrl);
			}
		};
		new GameObject("QualityInitSet").AddComponent<QualityInitSet>();
		// The loop is capped at 3000 frames of 1/30 s, which is 100 simulated seconds, so a game
		// that never asks for the menu still ends.
		for (int i = 0; i < 3000 && scene != "1_MainMenu"; i++) {
			EngineHost.Frame(1f / 30f);
		}
		// The values download goes on in the kept ValuesManager; a little time for its answer.
		Stopwatch wait = Stopwatch.StartNew();
		// A null message means no answer yet; after 2000 ms of real time the values printed below
		// are the local defaults.
		while (ValuesManager.GetServerMessage() == null && wait.ElapsedMilliseconds < 2000) {
			EngineHost.Frame(1f / 30f);
			Thread.Sleep(10);
		}

		Console.WriteLine("Prefab kinds loaded:");
		foreach (PrefabManager.GameElement kind in Enum.GetValues(typeof(PrefabManager.GameElement))) {
			List<string> names = new List<string>();
			// Each key is the element's type and each value its prefab; the names are sorted
			// because a Hashtable gives no fixed order.
			foreach (DictionaryEntry e in PrefabManager.Instance.GetPrefabsTable(kind)) {
				names.Add(e.Key + "=" + ((GameObject)e.Value).name);
			}
			names.Sort();
			Console.WriteLine("  " + kind + ": " + string.Join(", ", names));
		}
		Console.WriteLine("Values (" + (ValuesManager.GetServerMessage() != null ? "from " + valuesUrl : "local defaults, no answer from " + valuesUrl) + "):");
		Console.WriteLine("  prices: HealthPotion " + PrefabManager.Instance.GetPrefabPotion(Potion.TYPE.HEALTH).GetComponent<Potion>().price
			+ ", HorusBow " + PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.BOW, Item.TYPE.HORUS_BOW).GetComponent<Item>().price
			+ ", AllBows " + PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.SPECIAL, Item.TYPE.ALL_BOWS).GetComponent<Item>().price);
		foreach (string key in new[] { "HealthEnemy_EASY", "HealthEnemy_MEDIUM", "HealthEnemy_HARD", "ImproveRechargeStamina_Level01" }) {
			Console.WriteLine("  " + key + " " + PlayerPrefs.GetFloat(key));
		}
		foreach (string key in new[] { "PercentageDrop_EASY", "PercentageDrop_MEDIUM", "PercentageDrop_HARD", "TutorialOn" }) {
			Console.WriteLine("  " + key + " " + PlayerPrefs.GetInt(key));
		}
		Console.WriteLine("Language: " + Lang.getLanguage() + ", INITCONTROLLER_NEWGAME_LABEL = \"" + Lang.getText("INITCONTROLLER_NEWGAME_LABEL") + "\"");
		Console.WriteLine("Achievements: " + AchievementController.GetInstance().GetAchievements().Count);
		List<string> clips = new List<string>();
		foreach (string folder in SoundPool.onInitLoadSoundsPaths) {
			// The clips are listed straight from Resources, whether or not the pool has finished
			// loading them.
			foreach (UnityEngine.Object clip in Resources.LoadAll(SoundPool.path + folder, typeof(AudioClip))) {
				clips.Add(folder + "/" + clip.name);
			}
		}
		Console.WriteLine("Sounds (" + (SoundPool.LoadComplete ? "loaded" : "loading") + "): " + string.Join(", ", clips));
		Console.WriteLine("Ends on scene: " + scene);
	}

	// The objects of scene "0_init", their inspector fields set before they wake, as a scene loads them.
	static void FillInit(string valuesUrl)
	{
		SoundPoolConfigurator sounds = Make<SoundPoolConfigurator>("SoundPoolConfigurator");
		sounds.onInitLoadSoundsPaths = new List<string> { "GUI" };

		PrefabLoad loader = null;
		foreach (string[] l in loaders) {
			// The first row creates the "PrefabManager" object and later rows add components to
			// it, so loader ends as the last row's component on that shared object.
			loader = loader == null ? Make<PrefabLoad>("PrefabManager") : loader.gameObject.AddComponent<PrefabLoad>();
			loader.nameType = l[0];
			loader.path = l[1];
			// The range takes every name from index 2 to the end, for example three names for
			// STRATEGIC.
			loader.prefabNames = new List<string>(l[2..]);
		}
		ValuesManager values = Make<ValuesManager>("ValuesManager");
		values.PRICES_URL = valuesUrl;

		SGController gui = Make<SGController>("SGController");
		InitScene init = Make<InitScene>("InitScene");
		init.splashImage = Image("Splash", gui, true);
		init.loadingImage = Image("Loading", gui, false);
		// The PrefabManager goes on the same object as the PrefabLoad components, after all of
		// them.
		init.prefabManager = loader.gameObject.AddComponent<PrefabManager>();
		init.valuesManager = values;

		// Activating the objects in this order wakes them in this order; images that were left
		// inactive stay hidden under the active controller.
		foreach (Component c in new Component[] { sounds, loader, values, gui, init }) {
			c.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The object is made inactive before the component is added, so the component's Awake waits
	/// for SetActive(true) and its fields can be set first.
	/// </summary>
	static T Make<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	// A full-screen image under the GUI controller (its art is a blank placeholder).
	static SGImage Image(string name, SGController parent, bool shown)
	{
		SGImage image = Make<SGImage>(name);
		image.transform.parent = parent.transform;
		image.properties = new SGObject.Properties { parentSize = true };
		image.guiPositions = new SGObject.GuiPositions();
		image.guiSizes = new SGObject.GuiSizes();
		// With "as", a texture that is not found gives null rather than an exception.
		image.imageTexture = Resources.Load("Textures/GUI/" + name, typeof(Texture2D)) as Texture2D;
		image.gameObject.SetActive(shown);
		return image;
	}
}
