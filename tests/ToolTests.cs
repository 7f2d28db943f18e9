// Tests of the tools in the code: the debug cheats with the editor tool and the in-game
// test screens, run by the engine stand-in as the engine runs them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using static MenuScene;

public class ToolTests : IDisposable
{
	const float Dt = 0.02f;

	readonly string folder = Path.Combine(Path.GetTempPath(), "tooltests-" + Guid.NewGuid().ToString("N"));

	public ToolTests()
	{
		FreshEngine(Path.Combine(folder, "data"));
		EngineHost.SetScreen(1136, 640);
	}

	public void Dispose()
	{
		Drop(folder);
	}

	// A press and release of the mouse at a point of the GUI (origin top left).
	static void Click(float x, float y)
	{
		EngineHost.SetMouse(new Vector3(x, Screen.height - y, 0), true);
		EngineHost.Frame(Dt);
		EngineHost.SetMouse(new Vector3(x, Screen.height - y, 0), false);
		EngineHost.Frame(Dt);
	}

	static void Key(KeyCode key)
	{
		EngineHost.SetKey(key, true);
		EngineHost.Frame(Dt);
		EngineHost.SetKey(key, false);
		EngineHost.Frame(Dt);
	}

	// "PrefabManager" as the boot scene holds it: a loader a kind, in GameElement order (the
	// enemies' four last), here with the shipped fire tower alone.
	static PrefabManager Prefabs()
	{
		GameObject go = new GameObject("PrefabManager");
		go.SetActive(false);
		for (int i = 0; i < 11; i++) {
			PrefabLoad loader = go.AddComponent<PrefabLoad>();
			loader.prefabNames = new List<string>();
			if (i == (int)PrefabManager.GameElement.TOWER) {
				loader.path = "Prefabs/Towers/";
				loader.prefabNames.Add("FireTower");
			}
		}
		return go.AddComponent<PrefabManager>();
	}

	// The saved game of the slot as read back from its file, once the save thread has written it.
	static PersistenceManager.PersistantObject Saved(string slot, Func<PersistenceManager.PersistantObject, bool> done)
	{
		PersistenceManager.PersistantObject data = null;
		Stopwatch watch = Stopwatch.StartNew();
		while (watch.ElapsedMilliseconds < 2000 && (data == null || !done(data))) {
			Thread.Sleep(20);
			PersistenceManager.ResetPersistenceManager();
			data = GameController.GetInstance().GetBySlot(slot);
		}
		return data;
	}

	// The debug cheats: the menu's button finishes every stage; in a level, U gives points and the editor
	// tool runs its queued actions on M and changes the speed on 2 and 1.
	[Fact]
	public void TheDebugCheatsGiveTheirThingsAndTheEditorToolRunsItsQueuedActions()
	{
		GameController game = GameController.GetInstance();
		game.NewGame("Cheater", 1);

		// The menu scene: its levels under MainMenuInitializator, and the cheat button.
		MainMenuInitializator menu = Make<MainMenuInitializator>("MainMenuInitializator");
		foreach (string level in new[] { "Level01", "Level02" }) {
			GameObject go = new GameObject(level);
			go.transform.parent = menu.transform;
			go.AddComponent<LevelDetail>().levelDetailInfo = new LevelDetail.LevelDetailInfo { logicName = level };
		}
		menu.gameObject.SetActive(true);
		new GameObject("DebugCheatingMenu").AddComponent<DebugCheatingMenu>();
		EngineHost.Frame(Dt);
		Assert.False(game.IsLevelComplete("Level01"));
		// The button: a fifth of the screen wide, on the bottom edge.
		Click(1136 - 1136 * 0.2f, 640 - 32);
		Assert.True(game.IsLevelCompleteInDifficult("Level01", GameController.DIFFICULT.EASY));
		Assert.True(game.IsLevelCompleteInDifficult("Level02", GameController.DIFFICULT.EASY));
		Assert.False(game.IsLevelCompleteInDifficult("Level02", GameController.DIFFICULT.MEDIUM));
		Assert.Equal(2, game.PlayedLevels);

		// A level scene with the tools (its waves and archer are other jobs: its StageInfo is off).
		EngineHost.Reset();
		PrefabManager prefabs = Prefabs();
		prefabs.gameObject.SetActive(true);
		new GameObject("GameGUI").AddComponent<GameGUI>().enabled = false;
		new GameObject("StageInfo").AddComponent<StageInfo>().enabled = false;
		new GameObject("Character");
		new GameObject("Collector").AddComponent<Collector>();
		EditorTool editor = new GameObject("EditorTool").AddComponent<EditorTool>();
		new GameObject("DebugCheating").AddComponent<DebugCheating>();
		EngineHost.Frame(Dt);

		int points = game.getPoints();
		Key(KeyCode.U);
		Assert.Equal(points + 750, game.getPoints());
		Assert.NotNull(Saved("1", data => (string)data.Get("pointsExp") == (points + 750).ToString()));

		GameObject tower = game.GetPrefab(Towers.TYPE.FIRE_0);
		Assert.False(game.GetTowers()[tower]);
		editor.AddTower(Towers.TYPE.FIRE_0);
		EngineHost.Frame(Dt);
		Assert.False(game.GetTowers()[tower]);
		Key(KeyCode.M);
		Assert.True(game.GetTowers()[tower]);

		Key(KeyCode.Alpha2);
		Assert.Equal(2f, Time.timeScale);
		Key(KeyCode.Alpha1);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(EngineHost.Errors);
	}

	// The test screens that do something. AchievementTest's buttons add coins and points
	// and save them; LoadUnloadTest loads, unloads and loads the prefabs again; TestDontSave keeps
	// an unsaved copy of its object while it is enabled; Prueba plays its particles red on A.
	[Fact]
	public void TheTestScreensDoWhatTheyShow()
	{
		GameController.GetInstance().NewGame("Tester", 0);
		new GameObject("AchievementTest").AddComponent<AchievementTest>();
		EngineHost.Frame(Dt);
		// Buttons of 200x100 side by side from the top left: coins, points, persist.
		Click(100, 50);
		Click(300, 50);
		Assert.Equal(100, GameController.GetInstance().getMoney());
		Assert.Equal(100, GameController.GetInstance().getPoints());
		Assert.NotNull(Saved("0", data => (string)data.Get("pointsExp") == "100"));
		GameController.GetInstance().LoadGame(0);
		Assert.Equal(100, GameController.GetInstance().getMoney());

		LoadUnloadTest loop = new GameObject("LoadUnloadTest").AddComponent<LoadUnloadTest>();
		PrefabManager prefabs = Prefabs();
		loop.prefabManager = prefabs;
		int loads = 0, unloads = 0;
		Action loaded = () => loads++;
		Action unloaded = () => unloads++;
		PrefabManager.OnLoadEndedEvent += loaded;
		PrefabManager.OnUnloadEndedEvent += unloaded;
		try {
			prefabs.gameObject.SetActive(true);
			for (int i = 0; i < 200 && loads < 2; i++) {
				EngineHost.Frame(Dt);
			}
		} finally {
			PrefabManager.OnLoadEndedEvent -= loaded;
			PrefabManager.OnUnloadEndedEvent -= unloaded;
		}
		Assert.Equal(2, loads);
		Assert.Equal(1, unloads);
		Assert.Equal("FireTower", prefabs.GetPrefabTower(Towers.TYPE.FIRE_0).name);

		GameObject parent = new GameObject("Parent");
		GameObject original = new GameObject("Original");
		original.transform.parent = parent.transform;
		TestDontSave dontSave = new GameObject("TestDontSave").AddComponent<TestDontSave>();
		dontSave.duplicateMe = original;
		EngineHost.Frame(Dt);
		Transform copy = parent.transform.Find("Original(Clone)");
		Assert.Equal(new Vector3(2, 2, 0), copy.position);
		Assert.Equal(HideFlags.HideAndDontSave, copy.gameObject.hideFlags);
		dontSave.enabled = false;
		Assert.Null(parent.transform.Find("Original(Clone)"));

		GameObject sparks = new GameObject("Prueba");
		ParticleSystem particles = sparks.AddComponent<ParticleSystem>();
		sparks.AddComponent<Prueba>();
		EngineHost.Frame(Dt);
		// Its particles have played out.
		particles.Stop();
		Assert.False(particles.isPlaying);
		Key(KeyCode.S);
		Assert.False(particles.isPlaying);
		Key(KeyCode.A);
		Assert.True(particles.isPlaying);
		Assert.Empty(EngineHost.Errors);
	}
}
