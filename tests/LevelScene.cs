// The level scene and its pieces as the level tests build them (LevelTests, LevelRuleTests,
// LevelJobTests, RegressionTests): the level's data, "PoolFX", "PointCartelPool", the GUI, "Collector",
// paths, enemies, waves and arrows on the engine stand-in.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

static class LevelScene
{
	public const float Dt = 0.02f;

	// Prefabs are kept under an inactive holder: out of play, and their copies wake as the
	// engine's do.
	public static GameObject Assets;

	public static GameObject Prefab(GameObject go)
	{
		go.transform.parent = Assets.transform;
		go.SetActive(true);
		return go;
	}

	public static void SetPrivate(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
	}

	public static GameObject Child(GameObject parent, string name)
	{
		return Child(parent, name, Vector3.zero);
	}

	public static GameObject Child(GameObject parent, string name, Vector3 localPos, string layer = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPos;
		if (layer != null) {
			go.layer = LayerMask.NameToLayer(layer);
		}
		return go;
	}

	// A GUI object as a scene holds it under the GUI controller.
	public static T Gui<T>(string name, Transform parent) where T : SGObject
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		T sg = go.AddComponent<T>();
		sg.properties = new SGObject.Properties();
		sg.guiPositions = new SGObject.GuiPositions();
		sg.guiSizes = new SGObject.GuiSizes();
		return sg;
	}

	// The prefab registry's loaders, one per PrefabManager.GameElement, empty.
	public static PrefabLoad[] PrefabLoaders(GameObject go)
	{
		for (int i = 0; i < 11; i++) {
			PrefabLoad loader = go.AddComponent<PrefabLoad>();
			loader.prefabNames = new List<string>();
			loader.prefabList = new List<GameObject>();
		}
		return go.GetComponents<PrefabLoad>();
	}

	public static SoundController Sound(GameObject go, int bags)
	{
		SoundController sound = go.AddComponent<SoundController>();
		sound.clipGroup = new SoundController.SoundClipList[bags];
		for (int i = 0; i < bags; i++) {
			sound.clipGroup[i] = new SoundController.SoundClipList();
			sound.clipGroup[i].clips = new List<SoundController.SoundClip>();
		}
		return sound;
	}

	public static ParticleSystem Particles(GameObject parent, string name)
	{
		return Child(parent, name, Vector3.zero).AddComponent<ParticleSystem>();
	}

	public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	public static void RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += Dt) {
			EngineHost.Frame(Dt);
		}
	}

	/// <summary>The level chosen on the map (Level05, hard), no tutorial: the waves start at once.</summary>
	public static LevelController Travel(int maxLostEnemies)
	{
		EngineHost.Reset();
		LevelController.ResetStageController();
		TutorialController.Instance.IsInit = false;
		LevelController level = LevelController.GetInstance();
		LevelDetail.LevelDetailInfo info = new LevelDetail.LevelDetailInfo();
		info.logicName = "Level05";
		info.maxLostEnemysHard = maxLostEnemies;
		// As the level's data asset holds it (the engine makes its serialised classes).
		info.tips = new LevelDetail.Tips();
		level.setLevelName(info.logicName);
		level.setStageDetail(info);
		level.setStageScoreInfo(new GameController.ScoreInfo());
		return level;
	}

	/// <summary>
	/// What every level scene holds: the level's data, "PoolFX", "PointCartelPool", the archer's
	/// spot "Character", the GUI (its loading screen is another job: with hud, the HUD parts that
	/// GameGUI.Init would set are set) and the stamina of "Collector". Returns the level's archer.
	/// </summary>
	public static CharacterIAController Level(int maxLostEnemies, bool hud)
	{
		LevelController level = Travel(maxLostEnemies);
		PlayerPrefs.SetFloat(ValuesManager.ENEMYSHEALTH_PREFIX + "HARD", 1f);
		PlayerPrefs.SetInt(ValuesManager.PERCENTAGEDROP_PREFIX + "HARD", -1);
		Assets = new GameObject("Assets");
		Assets.SetActive(false);

		GameObject pool = new GameObject("PoolFX");
		pool.SetActive(false);
		new GameObject("cache").transform.parent = pool.transform;
		GameObject[] fx = new GameObject[Enum.GetValues(typeof(PoolFX.FX_TYPE)).Length];
		for (int i = 0; i < fx.Length; i++) {
			fx[i] = Prefab(new GameObject("FX" + i));
			fx[i].AddComponent<ParticleSystem>();
		}
		pool.AddComponent<PoolFX>().effectList = fx;
		pool.SetActive(true);

		// The enemies show their damage with the shipped "Prefabs/Text/Points" in it.
		new GameObject("PointCartelPool");

		new GameObject("Character").transform.position = new Vector3(0, 0, 40);
		GameObject archerGO = new GameObject("Archer");
		archerGO.SetActive(false);
		CharacterIAController archer = archerGO.AddComponent<CharacterIAController>();
		level.Character = archer;

		GameObject gui = new GameObject("GameGUI");
		gui.AddComponent<GameGUI>().enabled = false;
		GameObject sg = new GameObject("SGController");
		SGObject.sgController = sg.AddComponent<SGController>();
		if (hud) {
			// The HUD's counters, as GameGUI.Init would have made them.
			GameObject hudGO = new GameObject("PlayerInfo");
			hudGO.SetActive(false);
			PlayerInfo playerInfo = hudGO.AddComponent<PlayerInfo>();
			playerInfo.shieldEffect = Particles(hudGO, "shield");
			playerInfo.lifeEffect = Particles(hudGO, "life");
			SetPrivate(gui.GetComponent<GameGUI>(), "playerInfo", playerInfo);
			SetPrivate(gui.GetComponent<GameGUI>(), "levelController", level);
		}

		GameObject collector = new GameObject("Collector");
		collector.AddComponent<Collector>();
		collector.AddComponent<StaminaLogic>();
		return archer;
	}

	/// <summary>
	/// A path of waypoints along +z, one rail; each waypoint a trigger box with its exit state.
	/// </summary>
	public static GameObject WayPath(string name, float[] zs, EnemyIAController.ENEMY_STATE[] exits, bool boss = false)
	{
		GameObject path = new GameObject(name);
		path.SetActive(false);
		Transform[] wps = new Transform[zs.Length];
		for (int i = 0; i < zs.Length; i++) {
			GameObject wp = Child(path, "wp" + i, new Vector3(0, 0, zs[i]));
			Box(wp, new Vector3(0, 1, 0), new Vector3(1, 2, 0.5f), true);
			WayPointLogic logic = boss ? wp.AddComponent<WayPointFBLogic>() : wp.AddComponent<WayPointLogic>();
			logic.totalRails = 1;
			logic.exitState = exits[i];
			wps[i] = wp.transform;
		}
		PathLogic pathLogic = path.AddComponent<PathLogic>();
		pathLogic.railsCount = 1;
		pathLogic.wayPointsInit = wps;
		path.SetActive(true);
		return path;
	}

	/// <summary>
	/// An enemy's body as the assets hold it: root tagged "enemy" with a kinematic rigidbody, its
	/// body on "HitNormal", its head (if head) on "HitCritical", the front detector, the life bar, the Model,
	/// its sounds, its drop and its colours.
	/// </summary>
	public static GameObject EnemyBody(string name, bool head = true)
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		root.tag = "enemy";
		GameObject model = Child(root, "Model", Vector3.zero);
		model.AddComponent<Animation>();
		model.AddComponent<AnimationEventController>();
		GameObject bar = Child(root, "LifeBar", new Vector3(0, 2.5f, 0));
		LifeBar lifeBar = bar.AddComponent<LifeBar>();
		lifeBar.greenBar = Child(bar, "green", Vector3.zero);
		lifeBar.targetPosition = root.transform;
		Box(Child(root, "Body", Vector3.zero, "HitNormal"), new Vector3(0, 1, 0), new Vector3(1, 2, 1), false);
		if (head) {
			Box(Child(root, "Head", Vector3.zero, "HitCritical"), new Vector3(0, 2.25f, 0), new Vector3(0.5f, 0.5f, 0.5f), false);
		}
		Box(Child(root, "Detector", new Vector3(0, 1, 0), "CollisionDetector"), Vector3.zero, new Vector3(0.2f, 0.2f, 0.2f), true);
		Rigidbody body = root.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		Sound(root, 4);
		EnemyInfo info = root.AddComponent<EnemyInfo>();
		info.souls = 5;
		info.experience = 7;
		info.drop = new EnemyInfo.Drop();
		root.AddComponent<LightMapColor>().rendererObjects = new Renderer[0];
		return root;
	}

	/// <summary>A small enemy prefab: the body with its brain, its legs and its clips.</summary>
	public static GameObject EnemyPrefab(string name, float health, float speed, bool head = true)
	{
		GameObject root = Prefab(EnemyBody(name, head));
		EnemyIAController enemy = root.AddComponent<EnemyIAController>();
		enemy.type = EnemyIAController.ENEMY_TYPE.SMALL_MEDIEVAL;
		enemy.health = health;
		enemy.enemyDamageCC = 5;
		enemy.timeMoving = 1000f;
		enemy.resistences = new EnemyIAController.DamageResistence();
		enemy.soundController = root.GetComponent<SoundController>();
		MoveEnemyController move = root.AddComponent<MoveEnemyController>();
		move.speedMoving = speed;
		move.easingType = EasingType.Linear;
		move.collisionDetector = root.transform.FindChild("Detector").GetComponent<Collider>();
		root.AddComponent<AnimationEnemyController>();
		return root;
	}

	/// <summary>
	/// "StageInfo" with its paths, one group per prefab list (apart seconds between its enemies)
	/// and one wave per group.
	/// </summary>
	public static StageInfo Stage(List<GameObject> paths, float apart, params GameObject[][] waves)
	{
		GameObject go = new GameObject("StageInfo");
		go.SetActive(false);
		StageInfo stage = go.AddComponent<StageInfo>();
		stage.paths = paths;
		stage.groups = new List<StageInfo.Group>();
		stage.waves = new List<StageInfo.Wave>();
		for (int w = 0; w < waves.Length; w++) {
			StageInfo.Group group = new StageInfo.Group();
			group.pairsGroup = new List<StageInfo.PairGroup>();
			for (int e = 0; e < waves[w].Length; e++) {
				StageInfo.PairGroup pair = new StageInfo.PairGroup();
				pair.enemy = waves[w][e];
				pair.seconds = e * apart;
				group.pairsGroup.Add(pair);
			}
			stage.groups.Add(group);
			StageInfo.Wave wave = new StageInfo.Wave();
			wave.pathIndex = new int[] { 0 };
			wave.groupIndex = new int[] { w };
			wave.time = 1f;
			stage.waves.Add(wave);
		}
		go.SetActive(true);
		return stage;
	}

	public static EnemyIAController Released(StageInfo stage, int wave, int index)
	{
		return stage.waves[wave].enemies[index].GetComponent<EnemyIAController>();
	}

	/// <summary>An arrow in flight toward the point, as Arrow.throwAction leaves it.</summary>
	public static Arrow FlyingArrow(Damage.TYPE type, int damage, Vector3 from, Vector3 to)
	{
		GameObject go = new GameObject("Arrow");
		go.SetActive(false);
		go.tag = "arrow";
		go.transform.position = from;
		Child(go, "Model", Vector3.zero);
		Arrow arrow = go.AddComponent<Arrow>();
		arrow.type = Item.TYPE.NORMAL_0;
		arrow.damage = new Damage();
		arrow.damage.type = type;
		arrow.damage.damage = damage;
		arrow.damage.originDamage = Damage.ORIGIN_DAMAGE.ARROW;
		arrow.soundController = Sound(go, 4);
		go.AddComponent<DesactiveArrow>();
		Box(go, Vector3.zero, new Vector3(0.1f, 0.1f, 0.6f), true);
		go.SetActive(true);
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.collisionDetectionMode = CollisionDetectionMode.Continuous;
		body.AddForce((to - from).normalized * 40f, ForceMode.Impulse);
		return arrow;
	}
}
