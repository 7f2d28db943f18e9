// Tests of a level on the engine stand-in's physics and animation, through the project's
// own classes (waves, enemies, arrows, towers, barricades, the final boss).
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LevelScene;

public class LevelTests
{
	// ------------------------------------------------------------------ waves and walking

	[Fact]
	public void AnEnemyReleasedByAWaveWalksItsPathAndAnEscapedOneCountsAsLost()
	{
		Level(1, true);
		GameObject path = WayPath("Path", new float[] { 0, 4, 8 }, new[] {
			EnemyIAController.ENEMY_STATE.MOVING_IN_LINE,
			EnemyIAController.ENEMY_STATE.MOVING_IN_LINE,
			EnemyIAController.ENEMY_STATE.FINISH_PATH });
		StageInfo stage = Stage(new List<GameObject> { path }, 0.5f, new[] { EnemyPrefab("Medieval", 10, 4) });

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

	[Fact]
	public void AnEnemyWalkingUpBehindAnEnemyNotYetTrackedOnThePathPassesItByWithNoError()
	{
		Level(10, true);
		GameObject path = WayPath("Path", new float[] { 0, 30 }, new[] {
			EnemyIAController.ENEMY_STATE.MOVING_IN_LINE, EnemyIAController.ENEMY_STATE.FINISH_PATH });
		GameObject prefab = EnemyPrefab("Medieval", 10, 4);
		StageInfo stage = Stage(new List<GameObject> { path }, 0.5f, new[] { prefab });
		// An enemy standing on the path ahead that has not started walking it, so the stage has
		// not tracked it yet.
		GameObject ahead = (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(0, 0, 8), Quaternion.identity);

		EngineHost.Frames(3, Dt);
		EnemyIAController enemy = Released(stage, 0, 0);
		// Its front check sees the untracked enemy and passes it by.
		RunUntil(() => enemy.transform.position.z > 9f, 4f);
		Assert.True(enemy.transform.position.z > 9f);
		Assert.False(stage.enemyCache.ContainsKey(ahead.GetComponent<MoveEnemyController>()));
		Assert.Equal(EnemyIAController.ENEMY_STATE.MOVING_IN_LINE, enemy.state);
		Assert.Empty(EngineHost.Errors);
	}

	// ------------------------------------------------------------------ arrows

	[Fact]
	public void AnArrowHitsAnEnemyByTheTriggerDamagesItByItsTypeAndACriticalOneKillsAndCountsASkullShot()
	{
		Level(10, true);
		GameObject path = WayPath("Path", new float[] { 0, 30 }, new[] {
			EnemyIAController.ENEMY_STATE.MOVING_IN_LINE, EnemyIAController.ENEMY_STATE.FINISH_PATH });
		GameObject prefab = EnemyPrefab("Medieval", 20, 1);
		prefab.GetComponent<EnemyIAController>().resistences.fire = 0.5f;
		StageInfo stage = Stage(new List<GameObject> { path }, 0.5f, new[] { prefab });
		EngineHost.Frames(3, Dt);
		EnemyIAController enemy = Released(stage, 0, 0);

		// A fire arrow into the body: half of its 8 through the enemy's fire resistance.
		Vector3 at = enemy.transform.position;
		Arrow fire = FlyingArrow(Damage.TYPE.FIRE, 8, at + new Vector3(0, 1, 6), at + new Vector3(0, 1, 0));
		RunUntil(() => enemy.health < 20, 1f);
		Assert.Equal(16, enemy.health);
		// Its damage shows over the enemy: the shipped "Points", white for a plain hit, rising.
		PointsCartel points = GameObject.Find("PointCartelPool").transform.GetComponentInChildren<PointsCartel>();
		Vector3 bar = enemy.transform.FindChild("LifeBar").position;
		Assert.Equal("Points(Clone)", points.name);
		Assert.Equal(new Vector2(bar.x, bar.z), new Vector2(points.transform.position.x, points.transform.position.z));
		Assert.InRange(points.transform.position.y, bar.y + 1f, bar.y + 2f);
		Assert.Equal(Color.white, points.numChild.renderer.material.color);
		Assert.False(points.skullShot.activeSelf);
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
		// A deadly head shot shows green, with its skull.
		points = GameObject.Find("PointCartelPool").transform.GetComponentInChildren<PointsCartel>();
		Assert.Equal(new Color(37f / 255f, 188f / 255f, 81f / 255f), points.numChild.renderer.material.color);
		Assert.True(points.skullShot.activeSelf);
	}

	[Fact]
	public void AShieldHitPlaysTheShieldClipOnceAndALaterBodyHitPlaysAnOrdinaryHitClip()
	{
		Level(10, true);
		GameObject path = WayPath("Path", new float[] { 0, 30 }, new[] {
			EnemyIAController.ENEMY_STATE.MOVING_IN_LINE, EnemyIAController.ENEMY_STATE.FINISH_PATH });
		GameObject medieval = EnemyPrefab("Medieval", 1000, 1);
		GameObject legionary = EnemyPrefab("LegionarioRomano", 1000, 1);
		UnityEngine.Object.DestroyImmediate(legionary.GetComponent<AnimationEnemyController>());
		legionary.AddComponent<AnimationLegionarioRomanoController>();
		medieval.GetComponent<EnemyIAController>().healthShield = 1000;
		legionary.GetComponent<EnemyIAController>().healthShield = 1000;
		StageInfo stage = Stage(new List<GameObject> { path }, 0.5f, new[] { medieval, legionary });
		RunUntil(() => stage.waves[0].enemies.Count == 2 && stage.waves[0].enemies[1].activeSelf, 2f);

		// Each enemy's shield clip and its ordinary hit clips.
		string[][] clipsOf = {
			new[] { "Danios_04_Escudo_General_Small", "Danios_01_General_Small", "Danios_02_General_Small" },
			new[] { "Danio_05_Escudo_General_Mediano", "Danio_01_General_Mediano", "Danio_01_General_Mediano" } };
		for (int i = 0; i < 2; i++) {
			EnemyIAController enemy = Released(stage, 0, i);
			Animation clips = enemy.transform.FindChild("Model").GetComponent<Animation>();
			string[] names = clipsOf[i];
			Damage hit = new Damage();
			hit.damage = 4;

			// An arrow on the shield: the shield clip, then back to walking.
			enemy.damageInHalf(hit, true);
			RunUntil(() => clips.IsPlaying(names[0]), 0.5f);
			Assert.True(clips.IsPlaying(names[0]));
			RunUntil(() => enemy.state != EnemyIAController.ENEMY_STATE.HIT, 3f);
			Assert.NotEqual(EnemyIAController.ENEMY_STATE.HIT, enemy.state);

			// An arrow in the body later: an ordinary hit clip.
			enemy.damageInBody(hit);
			RunUntil(() => clips.IsPlaying(names[1]) || clips.IsPlaying(names[2]), 0.5f);
			Assert.True(clips.IsPlaying(names[1]) || clips.IsPlaying(names[2]));
			Assert.False(clips.IsPlaying(names[0]));
		}
		Assert.Empty(EngineHost.Errors);
	}

	// ------------------------------------------------------------------ win

	[Fact]
	public void TheLastEnemysDeathWinsTheLevel()
	{
		Level(10, true);
		GameObject path = WayPath("Path", new float[] { 0, 30 }, new[] {
			EnemyIAController.ENEMY_STATE.MOVING_IN_LINE, EnemyIAController.ENEMY_STATE.FINISH_PATH });
		GameObject prefab = EnemyPrefab("Medieval", 5, 1);
		StageInfo stage = Stage(new List<GameObject> { path }, 0.5f, new[] { prefab, prefab });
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
	public void TheFireTowerHitsAnEnemyInItsRangeAndStopsWhenItLeaves()
	{
		Level(10, true);
		MenuScene.LoadPrefabs(false);
		GameObject path = WayPath("Path", new float[] { 0, 40 }, new[] {
			EnemyIAController.ENEMY_STATE.MOVING_IN_LINE, EnemyIAController.ENEMY_STATE.FINISH_PATH });
		StageInfo stage = Stage(new List<GameObject> { path }, 0.5f, new[] { EnemyPrefab("Medieval", 1000, 2) });

		// The shipped fire tower from the prefab table, placed as a build spot places it.
		Vector3 at = new Vector3(3, 0, 10);
		GameObject towerGO = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.Instance.GetPrefabTower(Towers.TYPE.FIRE_0), at, Quaternion.identity);
		towerGO.GetComponent<Towers>().SetFinishPos(at);
		TowerAttack tower = towerGO.GetComponent<TowerAttack>();

		EngineHost.Frames(3, Dt);
		EnemyIAController enemy = Released(stage, 0, 0);
		RunUntil(() => enemy.health < 1000, 8f);
		Assert.True(enemy.health < 1000);
		Assert.Contains(enemy.gameObject, tower.enemies);

		// Out of range (each hit holds it for its hit clip): the tower forgets it and does no more
		// damage.
		RunUntil(() => enemy.transform.position.z > 17f, 30f);
		Assert.DoesNotContain(enemy.gameObject, tower.enemies);
		float health = enemy.health;
		EngineHost.Frames(50, Dt);
		Assert.Equal(health, enemy.health);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TheFireTowersBallLandsOnTheSpotItIsThrownAtAndOneRangeOnWithNoTarget()
	{
		Level(10, true);
		// The shipped fire ball, thrown as the tower throws it; frames of 0.03 s carry the last
		// step past the end of the flight.
		GameObject ball = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Towers/FireBall"), new Vector3(0, 3, 0), Quaternion.identity);
		ParabolicMove move = ball.GetComponent<ParabolicMove>();
		bool landed = false;
		move.EndMoveAction += () => landed = true;
		Action<Vector3> landsAt = end => {
			landed = false;
			for (int i = 0; i < 100 && !landed; i++) {
				EngineHost.Frame(0.03f);
			}
			Assert.True(landed);
			Assert.True(Vector3.Distance(end, ball.transform.position) < 0.01f, "landed at " + ball.transform.position);
		};
		move.Init(new Vector3(4, 0, 10));
		landsAt(new Vector3(4, 0, 10));

		// Thrown again with no target, from where it lies: one range (speedX * fulltime) on along
		// x, back at the start height.
		float speedX = move.speedHeight * Utils.Cos(move.throwAngle);
		float fulltime = -2f * move.speedHeight * Utils.Sin(move.throwAngle) / Utils.gravity;
		move.Init();
		landsAt(new Vector3(4 + speedX * fulltime, 0, 10));
		Assert.Empty(EngineHost.Errors);
	}

	// ------------------------------------------------------------------ barricades

	[Fact]
	public void AnEnemyAtABarricadeAttacksItThroughItsAnimationEvent()
	{
		Level(10, true);
		MenuScene.LoadPrefabs(false);
		GameObject path = WayPath("Path", new float[] { 0, 30 }, new[] {
			EnemyIAController.ENEMY_STATE.MOVING_IN_LINE, EnemyIAController.ENEMY_STATE.FINISH_PATH });

		// The shipped barricade from the prefab table, across the path as a build spot places it.
		Vector3 at = new Vector3(0, 0, 5);
		GameObject barricadeGO = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.Instance.GetPrefabStrategic(StrategicObject.TYPE.BARRICADE), at, Quaternion.identity);
		barricadeGO.GetComponent<StrategicObject>().SetFinishPos(at);
		BarricadeLogic barricade = barricadeGO.GetComponent<BarricadeLogic>();

		StageInfo stage = Stage(new List<GameObject> { path }, 0.5f, new[] { EnemyPrefab("Medieval", 10, 4) });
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
		Assert.Empty(EngineHost.Errors);
	}

	// ------------------------------------------------------------------ the final boss

	[Fact]
	public void TheBossSitsDropsItsShieldWalksAndChangesFormAtItsWaypoint()
	{
		Level(10, true);
		GameObject path = WayPath("BossPath", new float[] { 0, 3, 30 }, new[] {
			EnemyIAController.ENEMY_STATE.IDDLE,
			EnemyIAController.ENEMY_STATE.CHANGE_MODEL,
			EnemyIAController.ENEMY_STATE.IDDLE }, true);
		// Its fireball waypoints have their rail as a plain waypoint does: one, on the waypoint.
		WayPointFBLogic[] fireBallWPs = path.GetComponentsInChildren<WayPointFBLogic>();
		Assert.Equal(3, fireBallWPs.Length);
		foreach (WayPointFBLogic wp in fireBallWPs) {
			Assert.Equal(new[] { wp.transform.position }, wp.rails);
			Assert.Single(wp.railsEnemies);
			Assert.Empty(wp.railsEnemies[0]);
		}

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
