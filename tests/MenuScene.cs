// The setup the menu-side tests share: a fresh engine and data folder, the shipped Resources
// copied beside the test's views, views as plain prefab descriptions, the boot scene's prefab
// tables and the frame loops. The test classes take it in with "using static MenuScene".
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public static class MenuScene
{
	// ---- Engine and folders ----

	// A fresh engine and data folder: no saved game, no PlayerPrefs.
	public static void FreshEngine(string dataPath)
	{
		EngineHost.Reset();
		EngineHost.DataPath = dataPath;
		PersistenceManager.ResetPersistenceManager();
	}

	// The menu scene on a fresh engine: the shipped Resources copied to folder/Resources (the
	// test's views go beside them), the shipped texts, a 960x640 screen and the SG controller.
	public static SGController Open(string folder, string resourcesPath)
	{
		EngineHost.Reset();
		EngineHost.DataPath = Path.Combine(folder, "data");
		EngineHost.ResourcesPath = Path.Combine(folder, "Resources");
		if (Directory.Exists(resourcesPath)) {
			foreach (string file in Directory.GetFiles(resourcesPath, "*", SearchOption.AllDirectories)) {
				string copy = Path.Combine(EngineHost.ResourcesPath, Path.GetRelativePath(resourcesPath, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
		}
		// The shipped texts, as the boot loads them (the first load holds for the whole run).
		Lang.initialize(Resources.Load("LangPack", typeof(TextAsset)) as TextAsset, "eng");
		PersistenceManager.ResetPersistenceManager();
		TutorialController.Instance.Reset();
		EngineHost.SetScreen(960, 640);
		SGController controller = new GameObject("SGController").AddComponent<SGController>();
		EngineHost.Frame(0.02f);
		return controller;
	}

	// Undoes Open: the tutorial, the shipped Resources path, the engine and the folder.
	public static void Close(string folder, string resourcesPath)
	{
		TutorialController.Instance.Reset();
		EngineHost.ResourcesPath = resourcesPath;
		Drop(folder);
	}

	public static void Drop(string folder)
	{
		EngineHost.Reset();
		if (Directory.Exists(folder)) {
			Directory.Delete(folder, true);
		}
	}

	public static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// ---- Views as plain prefab descriptions ----

	public static string Node(string name, string components, params string[] children)
	{
		return "{\"name\":\"" + name + "\",\"components\":[" + components + "],\"children\":[" + string.Join(",", children) + "]}";
	}

	public static string Sg(string type, string fields = "")
	{
		return "{\"type\":\"" + type + "\",\"fields\":{\"properties\":{},\"guiPositions\":{},\"guiSizes\":{}" + fields + "}}";
	}

	public static string Anim(string type, string name)
	{
		string extra = type == "SGMoveAnimation" ? ",\"initPositions\":{},\"endPositions\":{}" : type == "SGFadeAnimation" ? ",\"renderers\":[]" : "";
		return "{\"type\":\"" + type + "\",\"fields\":{\"animationName\":\"" + name + "\"" + extra + "}}";
	}

	public static string Comp(string type, string fields = "")
	{
		return "{\"type\":\"" + type + "\",\"fields\":{" + fields.TrimStart(',') + "}}";
	}

	public static string Ref(string field, string path)
	{
		return ",\"" + field + "\":{\"ref\":\"" + path + "\"}";
	}

	public static string Refs(string field, params string[] paths)
	{
		return ",\"" + field + "\":[" + string.Join(",", Array.ConvertAll(paths, p => "{\"ref\":\"" + p + "\"}")) + "]";
	}

	public static string Asset(string field, string path)
	{
		return ",\"" + field + "\":{\"asset\":\"" + path + "\"}";
	}

	public static string Tex(string field)
	{
		return Asset(field, "Textures/Blank");
	}

	public const string LabelFields = ",\"fontAsset\":{\"asset\":\"FontData/GuiFont\"},\"text\":\"\"";

	public static string Label(string name)
	{
		return Node(name, Sg("SGLabel", LabelFields));
	}

	public static string Image(string name, params string[] children)
	{
		return Node(name, Sg("SGImage", Tex("imageTexture")), children);
	}

	public static string Button(string name, string extra = "", params string[] children)
	{
		return Node(name, Sg("SGButton", Tex("imageTexture") + Tex("pressedTexture") + Tex("selectedTexture") + Tex("disabledTexture") + extra), children);
	}

	public static string Moves(string show, string hide)
	{
		return "," + Anim("SGMoveAnimation", show) + "," + Anim("SGMoveAnimation", hide);
	}

	public static string Fades(string show, string hide)
	{
		return "," + Anim("SGFadeAnimation", show) + "," + Anim("SGFadeAnimation", hide);
	}

	// Writes the description to the Resources folder and loads it.
	public static GameObject Prefab(string path, string json)
	{
		string file = Path.Combine(EngineHost.ResourcesPath, path + ".prefab");
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, json);
		return (GameObject)Resources.Load(path);
	}

	// An object as a scene holds it: the inspector fields are set before it wakes (on SetActive(true)).
	public static T Make<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	// A prefab made in code: an inactive object with the component, its fields set.
	public static GameObject Prefab<T>(string name, Action<T> set) where T : Component
	{
		T component = Make<T>(name);
		set(component);
		return component.gameObject;
	}

	public static T Find<T>(Component under, string name) where T : Component
	{
		foreach (T found in under.GetComponentsInChildren<T>(true)) {
			if (found.name == name) {
				return found;
			}
		}
		return null;
	}

	// Runs frames, with real time passing for the GUI's clock (SGTime), until the condition holds.
	public static void RunUntil(Func<bool> condition, float seconds = 3f)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!condition() && watch.Elapsed.TotalSeconds < seconds) {
			Thread.Sleep(15);
			EngineHost.Frame(0.02f);
		}
		Assert.True(condition(), "condition not reached in " + seconds + " s " + string.Join("\n", EngineHost.Errors));
	}

	// The highest touch priority of a screen's views: a panel opened over it must be above.
	public static int TopPriority(Component screen)
	{
		return screen.GetComponentsInChildren<SGObject>(true).Max(o => o.properties.priority);
	}

	// Whether the view has slid to the end of its move animation.
	public static bool BoxIn(SGObject box, string move)
	{
		return box.guiPosition.Equals(((SGMoveAnimation)SGAnimation.GetAnimation(box.gameObject, move)).endPositions.position);
	}

	// ---- The tutorial's message panel (TutorialGUIFactory) ----

	// The tutorial's message panel while it shows, else null.
	public static MessagePanel TutorialMessage()
	{
		GameObject panel = GameObject.Find("MessagePanel_Tutorial");
		return panel == null ? null : panel.GetComponent<MessagePanel>();
	}

	// The text the panel shows (without the breaks its label wraps it with).
	public static string Text(MessagePanel panel)
	{
		return panel.FindChild("0_box_Message").FindChild<SGLabel>("0_label_Text").text.Replace("\\n", "");
	}

	// Taps the panel as a reader does, every half second (it takes no tap while it slides), until
	// the condition holds.
	public static void TapUntil(SGObject panel, Func<bool> done)
	{
		Stopwatch sinceTap = Stopwatch.StartNew();
		RunUntil(() => {
			if (!done() && panel.gameObject.activeSelf && sinceTap.Elapsed.TotalSeconds > 0.5) {
				panel.OnClickAction(null, null);
				sinceTap.Restart();
			}
			return done();
		}, 6f);
	}

	// A map marker: the flag or skull button with its three stars, shadow and effects.
	public static string Marker(string name, string type)
	{
		Prefab("Views/" + name, Node(name, Sg("MapElementButton", ",\"type\":\"" + type + "\"" + Ref("element", "Element") + Ref("shadow", "Shadow") + Refs("stars", "S0", "S1", "S2") +
				Ref("fallAnimation", "") + Refs("particleSystems", "Fx0", "Fx1") + Asset("fullStar", "Textures/FullStar") + Asset("emptyStar", "Textures/EmptyStar") +
				Asset("easyFlagNormal", "Textures/EasyFlag") + Asset("normalFlagNormal", "Textures/MediumFlag") + Asset("hardFlagNormal", "Textures/HardFlag") + Tex("imageTexture")) +
				"," + Anim("SGMoveAnimation", "fall"),
			Button("Element"), Image("Shadow"), Image("S0"), Image("S1"), Image("S2"), Node("Fx0", Comp("ParticleSystem", ",\"m_Duration\":0.1")), Node("Fx1", Comp("ParticleSystem", ",\"m_Duration\":0.1"))));
		return "Views/" + name;
	}

	// The map screen's views but the map itself: the level panel, the player's info, the map's
	// menu and its back button.
	public static void PlayerViews()
	{
		Prefab("Views/LevelInfo", Node("LevelInfo", Sg("LevelInfoPanel", Tex("imageTexture") + Ref("nameLabel", "0_box_Preview/Name") + Ref("levelImage", "0_box_Preview/Image") +
				Ref("descriptionLabel", "0_box_Preview/Description") + Ref("completeImageEasy", "0_box_Preview/Easy") + Ref("completeImageMedium", "0_box_Preview/Medium") +
				Ref("completeImageHard", "0_box_Preview/Hard") + Ref("levelButton", "0_box_Preview/Difficulty") + Refs("starsCollectedImages", "0_box_Preview/S0", "0_box_Preview/S1", "0_box_Preview/S2") +
				Ref("bestScoreLabel", "0_box_Preview/Best") + Ref("goldCollectedLabel", "0_box_Preview/Gold") + Ref("backButton", "0_box_Preview/Back") + Ref("goLevelButton", "0_box_Preview/Go") +
				Tex("levelEasyNormal") + Tex("levelMediumNormal") + Tex("levelHardNormal") + Tex("goLevelNormal") + Asset("goLevelNormalLocked", "Textures/GoLocked")),
			Node("0_box_Preview", Sg("SGImage", Tex("imageTexture")) + Moves("movein", "moveout"),
				Label("Name"), Image("Image"), Label("Description"), Image("Easy"), Image("Medium"), Image("Hard"), Button("Difficulty"),
				Image("S0"), Image("S1"), Image("S2"), Label("Best"), Label("Gold"), Button("Back"), Button("Go"))));
		Prefab("Views/Info", Node("Info", Sg("InfoPlayerMenu", Tex("imageTexture")) + Moves("showAnimation", "hideAnimation"),
			Image("0_box_LevelBox", Label("0_label_Level"), Image("1_box_Level", Image("0_image_Background", Image("0_image_Content")))),
			Image("1_box_GoldBox", Label("1_label_Quantity")), Image("2_box_StarBox", Label("1_label_Quantity"))));
		Prefab("Views/MapMenu", Node("MapMenu", Sg("SGImage", Tex("imageTexture")) + Moves("showAnimation", "hideAnimation"),
			Button("0_button_Shop"), Button("1_button_Book"), Button("2_button_Achievements"), Button("3_button_Options")));
		Prefab("Views/MapBack", Node("MapBack", Sg("SGButton", Tex("imageTexture")) + Moves("showAnimation", "hideAnimation")));
	}

	// ---- The prefab tables ----

	// The PrefabLoad components of scene "0_init" in PrefabManager.GameElement order, with the
	// shipped prefabs; the last four are the enemy lists.
	public static readonly string[][] Loaders = {
		new[] { "Prefabs/Items/Arrows/", "NormalArrow", "FireArrow" },
		new[] { "Prefabs/Items/Bows/", "BoneBow", "HorusBow" },
		new[] { "Prefabs/Items/Bracers/", "SoftLeatherBracer", "HardLeatherBracer" },
		new[] { "Prefabs/Towers/", "FireTower", "FireTower2" },
		new[] { "Prefabs/Strategic/", "Barricade", "ExplosiveBarrel", "Mushroom" },
		new[] { "Prefabs/Potions/", "HealthPotion", "FirePotion" },
		new[] { "Prefabs/Items/Special/", "AllBows", "AllBracers" },
		new[] { "Prefabs/Enemies/", "Medieval" },
		new[] { "Prefabs/Enemies/", "LegionarioRomano" },
		new[] { "Prefabs/Enemies/", "Vikingo" },
		new[] { "Prefabs/Enemies/", "Fraile" },
	};

	// The prefab tables as the boot scene loads them from the shipped prefabs; kept across scenes
	// (as InitScene keeps them) when asked.
	public static void LoadPrefabs(bool keep)
	{
		GameObject managerObject = new GameObject("PrefabManager");
		foreach (string[] kind in Loaders) {
			PrefabLoad loader = managerObject.AddComponent<PrefabLoad>();
			loader.path = kind[0];
			loader.prefabNames = new List<string>(kind[1..]);
		}
		PrefabManager manager = managerObject.AddComponent<PrefabManager>();
		if (keep) {
			UnityEngine.Object.DontDestroyOnLoad(managerObject);
		}
		manager.Init();
		manager.InitLoad();
		RunUntil(() => manager.LoadComplete);
	}

	// Empty prefab tables, one a kind in PrefabManager.GameElement order, for prefabs made in code.
	public static List<GameObject>[] Tables()
	{
		List<GameObject>[] lists = new List<GameObject>[11];
		for (int i = 0; i < lists.Length; i++) {
			lists[i] = new List<GameObject>();
		}
		return lists;
	}

	// The tables loaded as the editor loads them (no Resources).
	public static PrefabManager LoadTables(List<GameObject>[] lists)
	{
		GameObject managerObject = new GameObject("PrefabManager");
		foreach (List<GameObject> list in lists) {
			PrefabLoad loader = managerObject.AddComponent<PrefabLoad>();
			loader.prefabNames = new List<string>();
			loader.prefabList = list;
		}
		PrefabManager manager = managerObject.AddComponent<PrefabManager>();
		manager.Init();
		manager.LoadAllPrefabsInEditor();
		return manager;
	}
}
