// Tests of issue 5: a level on the engine stand-in's physics and animation, through the project's
// own classes (waves, enemies, arrows, towers, barricades, the final boss).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelTests
{
	const float Dt = 0.02f;

	// Prefabs are kept under an inactive holder: out of play, and their copies wake as the
	// engine's do.
	static GameObject assets;

	static GameObject Prefab(GameObject go)
	{
		go.transform.parent = assets.transform;
		go.SetActive(true);
		return go;
	}

	// ------------------------------------------------------------------ scene pieces

	// A tower needs a TowerAnimation to name its target; the project's ones also aim models.
	class PlainTowerAnimation : TowerAnimation
	{
	}

	// The damage numbers' prefab, which enemies load once into a static field.
	class PointsPrefab : EnemyIAController
	{
		public static void Set(GameObject prefab)
		{
			PointCartelObject = prefab;
			parentPointCartePool = null;
		}
	}

	static void SetPrivate(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
	}

	static GameObject Child(GameObject parent, string name, Vector3 localPos, string layer = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPos;
		if (layer != null) {
			go.layer = LayerMask.NameToLayer(layer);
		}
		return go;
	}

	static SoundController Sound(GameObject go, int bags)
	{
		SoundController sound = go.AddComponent<SoundController>();
		sound.clipGroup = new SoundController.SoundClipList[bags];
		for (int i = 0; i < bags; i++) {
			sound.clipGroup[i] = new SoundController.SoundClipList();
			sound.clipGroup[i].clips = new List<SoundController.SoundClip>();
		}
		return sound;
	}

	static ParticleSystem Particles(GameObject parent, string name)
	{
		return Child(parent, name, Vector3.zero).AddComponent<ParticleSystem>();
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// What every level scene holds: the level's data, "PoolFX", "PointCartelPool", the archer's
	/// spot "Character", the GUI (its loading screen is another job: only the HUD parts that
	/// GameGUI.Init would set are set) and the stamina of "Collector".
	/// </summary>
	static void Level(int maxLostEnemies)
	{
		EngineHost.Reset();
		LevelController.ResetStageController();
		// No tutorial: the waves start at once.
		TutorialController.Instance.IsInit = false;
		PlayerPrefs.SetFloat(ValuesManager.ENEMYSHEALTH_PREFIX + "HARD", 1f);
		PlayerPrefs.SetInt(ValuesManager.PERCENTAGEDROP_PREFIX + "HARD", -1);
		LevelController level = LevelController.GetInstance();
		LevelDetail.LevelDetailInfo info = new LevelDetail.LevelDetailInfo();
		info.logicName = "Level05";
		info.maxLostEnemysHard = maxLostEnemies;
		level.setLevelName(info.logicName);
		level.setStageDetail(info);
		level.setStageScoreInfo(new GameController.ScoreInfo());
		assets = new GameObject("Assets");
		assets.SetActive(false);

		GameObject pool = new GameObject("PoolFX");
		pool.SetActive(false);
		new GameObject("cache").transform.parent = pool.transform;
		int fxTypes = Enum.GetValues(typeof(PoolFX.FX_TYPE)).Length;
		GameObject[] fx = new GameObject[fxTypes];
		for (int i = 0; i < fxTypes; i++) {
			fx[i] = Prefab(new GameObject("FX" + i));
			fx[i].AddComponent<ParticleSystem>();
		}
		pool.AddComponent<PoolFX>().effectList = fx;
		pool.SetActive(true);

		new GameObject("PointCartelPool");
		GameObject points = Prefab(new GameObject("Points"));
		PointsCartel cartel = points.AddComponent<PointsCartel>();
		cartel.numChild = Child(points, "num", Vector3.zero);
		cartel.numChild.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		cartel.numChild.AddComponent<TextMesh>();
		cartel.skullShot = Child(points, "skull", Vector3.zero);
		PointsPrefab.Set(points);

		new GameObject("Character").transform.position = new Vector3(0, 0, 40);
		GameObject archer = new GameObject("Archer");
		archer.SetActive(false);
		level.Character = archer.AddComponent<CharacterIAController>();

		GameObject gui = new GameObject("GameGUI");
		gui.AddComponent<GameGUI>().enabled = false;
		GameObject sg = new GameObject("SGController");
		SGObject.sgController = sg.AddComponent<SGController>();
		// The HUD's counters, as GameGUI.Init would have made them.
		GameObject hud = new GameObject("PlayerInfo");
		hud.SetActive(false);
		PlayerInfo playerInfo = hud.AddComponent<PlayerInfo>();
		playerInfo.shieldEffect = Particles(hud, "shield");
		playerInfo.lifeEffect = Particles(hud, "life");
		SetPrivate(gui.GetComponent<GameGUI>(), "playerInfo", playerInfo);
		SetPrivate(gui.GetComponent<GameGUI>(), "levelController", level);

		GameObject collector = new GameObject("Collector");
		collector.AddComponent<Collector>();
		collector.AddComponent<StaminaLogic>();
	}

	/// <summary>
	/// A path of waypoints along +z, one rail; each waypoint a trigger box with its exit state.
	/// </summary>
	static GameObject Path(string name, float[] zs, EnemyIAController.ENEMY_STATE[] exits, bool boss = false)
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
	/// body on "HitNormal", its head on "HitCritical", the front detector, the life bar, the Model,
	/// its sounds, its drop and its colours.
	/// </summary>
	static GameObject EnemyBody(string name)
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
		Box(Child(root, "Head", Vector3.zero, "HitCritical"), new Vector3(0, 2.25f, 0), new Vector3(0.5f, 0.5f, 0.5f), false);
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
	static GameObject EnemyPrefab(string name, float health, float speed)
	{
		GameObject root = Prefab(EnemyBody(name));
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
	/// "StageInfo" with its paths, one group per prefab list and one wave per group.
	/// </summary>
	static StageInfo Stage(List<GameObject> paths, params GameObject[][] waves)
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
				pair.seconds = e * 0.5f;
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

	static EnemyIAController Released(StageInfo stage, int wave, int index)
	{
		return stage.waves[wave].enemies[index].GetComponent<EnemyIAController>();
	}

	static void RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += Dt) {
			EngineHost.Frame(Dt);
		}
	}

	/// <summary>An arrow in flight toward the point, as Arrow.throwAction leaves it.</summary>
	static Arrow FlyingArrow(Damage.TYPE type, int damage, Vector3 from, Vector3 to)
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

	// ------------------------------------------------------------------ waves and walking

	[Fact]
	public void AnEnemyReleasedByAWaveWalksItsPathAndAnEscapedOneCountsAsLost()
	{
		Level(1);
		GameObject path = Path("Path", new float[] { 0, 4, 8 }, new[] {
			EnemyIAController.ENEMY_STATE.MOVING_IN_LINE,
			EnemyIAController.ENEMY_STATE.MOVING_IN_LINE,
			EnemyIAController.ENEMY_STATE.FINISH_PATH });
		StageInfo stage = Stage(new List<GameObject> { path }, new[] { EnemyPrefab("Medieval", 10, 4) });

		EngineHost.Frames(3, Dt);
		EnemyIAController enemy = Released(stage, 0, 0);
		Assert.True(enemy.gameObject.activeSelf);
		MoveEnemyController move = enemy.GetComponent<MoveEnemyController>();

		// Through the first waypoint's trigger onto the second segment, facing along the path.
		RunUntil(() => move.pathEnemyInfo.wpIndex == 2, 2f);
		Assert.Equal(2, move.pathEnemyInfo.wpIndex);
		Assert.InRange(enemy.transform.position.z, 3f, 4.5f);
		Assert.True(enemy.transform.forward.z > 0.9f);

		// The last waypoint lets it out: lost, and with a limit of one the level is lost.
		RunUntil(() => stage.IsEndGame(), 3f);
		Assert.Equal(1, stage.stageLostEnemy);
		Assert.True(stage.IsEndGame());
		Assert.False(enemy.gameObject.activeSelf);
	}

	// ------------------------------------------------------------------ arrows

	[Fact]
	public void AnArrowHitsAnEnemyByTheTriggerDamagesItByItsTypeAndACriticalOneKillsAndCountsASkullShot()
	{
		Level(10);
		GameObject path = Path("Path", new float[] { 0, 30 }, new[] {
			EnemyIAController.ENEMY_STATE.MOVING_IN_LINE, EnemyIAController.ENEMY_STATE.FINISH_PATH });
		GameObject prefab = EnemyPrefab("Medieval", 20, 1);
		prefab.GetComponent<EnemyIAController>().resistences.fire = 0.5f;
		StageInfo stage = Stage(new List<GameObject> { path }, new[] { prefab });
		EngineHost.Frames(3, Dt);
		EnemyIAController enemy = Released(stage, 0, 0);

		// A fire arrow into the body: half of its 8 through the enemy's fire resistance.
		Vector3 at = enemy.transform.position;
		Arrow fire = FlyingArrow(Damage.TYPE.FIRE, 8, at + new Vector3(0, 1, 6), at + new Vector3(0, 1, 0));
		RunUntil(() => enemy.health < 20, 1f);
		Assert.Equal(16, enemy.health);
		// The spent arrow leaves play.
		RunUntil(() => !fire.gameObject.activeSelf, 0.5f);
		Assert.False(fire.gameObject.activeSelf);

		// A normal arrow into the head: a critical, twice its 10, kills.
		SkullShotCounter.Reset();
		at = enemy.transform.position;
		FlyingArrow(Damage.TYPE.NORMAL, 10, at + new Vector3(0, 2.25f, 6), at + new Vector3(0, 2.25f, 0));
		RunUntil(() => enemy.health <= 0, 1f);
		Assert.True(enemy.health <= 0);
		Assert.Equal(EnemyIAController.ENEMY_STATE.DEAD, enemy.state);
		Assert.Equal(1f, SkullShotCounter.GetTotalSkullShot());
	}

	// ------------------------------------------------------------------ win

	[Fact]
	public void TheLastEnemysDeathWinsTheLevel()
	{
		Level(10);
		GameObject path = Path("Path", new float[] { 0, 30 }, new[] {
			EnemyIAController.ENEMY_STATE.MOVING_IN_LINE, EnemyIAController.ENEMY_STATE.FINISH_PATH });
		GameObject prefab = EnemyPrefab("Medieval", 5, 1);
		StageInfo stage = Stage(new List<GameObject> { path }, new[] { prefab, prefab });
		RunUntil(() => stage.waves[0].enemies.Count == 2 && stage.waves[0].enemies[1].activeSelf, 2f);

		Damage kill = new Damage();
		kill.damage = 50;
		Released(stage, 0, 0).damageEnemy(kill);
		// The death clip ends, the enemy is destroyed and counted; one is left.
		EngineHost.Frames(100, Dt);
		Assert.False(stage.IsEndGame());

		Released(stage, 0, 1).damageEnemy(kill);
		RunUntil(() => stage.IsEndGame(), 3f);
		Assert.True(stage.IsEndGame());
		Assert.Equal(0, stage.stageLostEnemy);
		Assert.Equal(14, stage.stagePoints);
	}

	// ------------------------------------------------------------------ towers

	[Fact]
	public void ATowerDamagesAnEnemyInItsRangeAndStopsWhenItLeaves()
	{
		Level(10);
		GameObject path = Path("Path", new float[] { 0, 40 }, new[] {
			EnemyIAController.ENEMY_STATE.MOVING_IN_LINE, EnemyIAController.ENEMY_STATE.FINISH_PATH });
		StageInfo stage = Stage(new List<GameObject> { path }, new[] { EnemyPrefab("Medieval", 1000, 4) });

		GameObject towerGO = new GameObject("Tower");
		towerGO.SetActive(false);
		towerGO.transform.position = new Vector3(3, 0, 10);
		towerGO.AddComponent<SphereCollider>().isTrigger = true;
		towerGO.AddComponent<PlainTowerAnimation>();
		TowerAttack tower = towerGO.AddComponent<TowerAttack>();
		tower.radiusAttack = 3.5f;
		tower.timeBetweenAttacks = 0.3f;
		tower.damage = new Damage();
		tower.damage.damage = 10;
		tower.damage.isTowerAttack = true;
		towerGO.SetActive(true);

		EngineHost.Frames(3, Dt);
		EnemyIAController enemy = Released(stage, 0, 0);
		RunUntil(() => enemy.health < 1000, 5f);
		Assert.True(enemy.health < 1000);
		Assert.Contains(enemy.gameObject, tower.enemies);

		// Out of range: the tower forgets it and does no more damage.
		RunUntil(() => enemy.transform.position.z > 16f, 20f);
		Assert.DoesNotContain(enemy.gameObject, tower.enemies);
		float health = enemy.health;
		EngineHost.Frames(50, Dt);
		Assert.Equal(health, enemy.health);
	}

	// ------------------------------------------------------------------ barricades

	[Fact]
	public void AnEnemyAtABarricadeAttacksItThroughItsAnimationEvent()
	{
		Level(10);
		GameObject path = Path("Path", new float[] { 0, 30 }, new[] {
			EnemyIAController.ENEMY_STATE.MOVING_IN_LINE, EnemyIAController.ENEMY_STATE.FINISH_PATH });

		GameObject barricadeGO = new GameObject("Barricade");
		barricadeGO.SetActive(false);
		barricadeGO.transform.position = new Vector3(0, 0, 5);
		Box(barricadeGO, new Vector3(0, 1, 0), new Vector3(4, 2, 1), true);
		Particles(barricadeGO, "Polvo");
		Child(barricadeGO, "TrozosCobertura", Vector3.zero).AddComponent<EjectParts>();
		GameObject models = Child(barricadeGO, "Model", Vector3.zero);
		Child(models, "whole", Vector3.zero);
		Child(models, "broken", Vector3.zero);
		Sound(barricadeGO, 5);
		BarricadeLogic barricade = barricadeGO.AddComponent<BarricadeLogic>();
		barricade.enemies = new List<EnemyIAController>();
		barricade.health = 100;
		barricadeGO.SetActive(true);
		barricade.SetInitPos(barricadeGO.transform.position);

		StageInfo stage = Stage(new List<GameObject> { path }, new[] { EnemyPrefab("Medieval", 10, 4) });
		EngineHost.Frames(3, Dt);
		EnemyIAController enemy = Released(stage, 0, 0);

		RunUntil(() => enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE, 3f);
		Assert.Equal(EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE, enemy.state);
		Assert.Equal(100, barricade.health);
		float z = enemy.transform.position.z;

		// The attack clip's event at 0.75 s strikes.
		RunUntil(() => barricade.health < 100, 2f);
		Assert.Equal(95, barricade.health);
		Assert.Equal(z, enemy.transform.position.z, 3);
	}

	// ------------------------------------------------------------------ the final boss

	[Fact]
	public void TheBossSitsDropsItsShieldWalksAndChangesFormAtItsWaypoint()
	{
		Level(10);
		GameObject path = Path("BossPath", new float[] { 0, 3, 30 }, new[] {
			EnemyIAController.ENEMY_STATE.IDDLE,
			EnemyIAController.ENEMY_STATE.CHANGE_MODEL,
			EnemyIAController.ENEMY_STATE.IDDLE }, true);

		GameObject root = EnemyBody("EnemyFinalBoss");
		GameObject lich = Child(root, "Lich", Vector3.zero);
		lich.AddComponent<Animation>();
		lich.AddComponent<AnimationEventController>();
		GameObject armor = Child(root, "Armor", Vector3.zero);
		armor.AddComponent<Animation>();
		armor.AddComponent<AnimationEventController>();
		armor.SetActive(false);
		BoxCollider shield = Box(Child(root, "Shield", Vector3.zero), new Vector3(0, 1, 0), new Vector3(3, 3, 3), false);

		FinalBossIAController boss = root.AddComponent<FinalBossIAController>();
		boss.type = EnemyIAController.ENEMY_TYPE.FINAL_BOSS;
		boss.state = EnemyIAController.ENEMY_STATE.IDLE_SIT;
		boss.health = 500;
		boss.timeMoving = 1000f;
		boss.soundController = root.GetComponent<SoundController>();
		boss.resistences = new EnemyIAController.DamageResistence();
		boss.resistencesLich = new EnemyIAController.DamageResistence();
		boss.resistencesArmor = new EnemyIAController.DamageResistence();
		boss.resistencesArmor.normal = 0.5f;
		boss.lichMode = lich;
		boss.armorMode = armor;
		boss.lichBody = new GameObject[] { root.transform.FindChild("Body").gameObject };
		boss.armorBody = new GameObject[0];
		boss.pathFinalBoss = path;
		boss.waveIndexs = new int[0];
		boss.invokeEffects = new ParticleSystem[0];
		boss.transformEffect = Particles(root, "transform");
		boss.shieldCollider = shield;
		boss.pSystemShield = Particles(root, "shieldFX");
		MoveEnemyFBController move = root.AddComponent<MoveEnemyFBController>();
		move.speedMoving = 4;
		move.easingType = EasingType.Linear;
		move.collisionDetector = root.transform.FindChild("Detector").GetComponent<Collider>();
		AnimationFinalBossController animation = root.AddComponent<AnimationFinalBossController>();

		GameObject stageGO = new GameObject("StageInfo");
		stageGO.SetActive(false);
		StageInfo stage = stageGO.AddComponent<StageInfo>();
		stage.paths = new List<GameObject> { path };
		stage.groups = new List<StageInfo.Group>();
		stage.waves = new List<StageInfo.Wave>();
		stage.finalBoss = boss;
		// A boss level's waves come from the boss, not one after the other.
		stage.autogenerateEnemies = false;
		stageGO.SetActive(true);
		root.SetActive(true);

		// Sitting behind its shield, it invokes its (here: no) waves, then drops the shield.
		RunUntil(() => boss.state == EnemyIAController.ENEMY_STATE.MOVE_LICH, 3f);
		Assert.Equal(EnemyIAController.ENEMY_STATE.MOVE_LICH, boss.state);
		Assert.False(boss.shieldProtectActivate);
		Assert.False(shield.enabled);

		// The second waypoint turns it: the change clip's event swaps the model for the armour.
		RunUntil(() => boss.state == EnemyIAController.ENEMY_STATE.MOVE_ARMOR, 4f);
		Assert.Equal(EnemyIAController.ENEMY_STATE.MOVE_ARMOR, boss.state);
		Assert.False(lich.activeSelf);
		Assert.True(armor.activeSelf);
		Assert.Same(boss.resistencesArmor, boss.resistences);
		Assert.Equal(LayerMask.NameToLayer("FinalBoss"), boss.lichBody[0].layer);
	}
}
