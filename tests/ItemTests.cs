// Tests of the bow, the bracer, the potions and the quiver, through the project's classes
// on the engine stand-in.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LevelScene;

public class ItemTests
{
	// A skill that counts its casts, to see which skills a bracer fires.
	class CountingSkill : Skill
	{
		public int casts;

		public override void ExecuteSkill()
		{
			casts++;
		}
	}

	// An enemy that records the damage it gets; its own Start/Update need a whole level, so it is
	// kept disabled (a disabled component still lies under the potion's area).
	class RecordingEnemy : EnemyIAController
	{
		public List<Damage> hits = new List<Damage>();

		public override void damageEnemy(Damage d)
		{
			hits.Add(d);
		}
	}

	static T Inactive<T>(string name, out GameObject go) where T : Component
	{
		go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	// The level's stamina ("Collector") and a GameGUI it reports to, left disabled so it does not
	// start its loading screen.
	static StaminaLogic LevelStamina()
	{
		LevelController.ResetStageController();
		GameObject gui = new GameObject("GameGUI");
		gui.AddComponent<GameGUI>().enabled = false;
		GameObject pool = new GameObject("PoolFX");
		new GameObject("cache").transform.parent = pool.transform;
		pool.AddComponent<PoolFX>().effectList = new GameObject[0];
		return new GameObject("Collector").AddComponent<StaminaLogic>();
	}

	static GameObject ArrowPrefab(int damage, int staminaCost)
	{
		GameObject go;
		Arrow arrow = Inactive<Arrow>("ArrowFire", out go);
		arrow.type = Item.TYPE.FIRE;
		arrow.globalType = Item.GLOBAL_TYPE.ARROW;
		arrow.staminaCost = staminaCost;
		arrow.damage = new Damage();
		arrow.damage.type = Damage.TYPE.FIRE;
		arrow.damage.damage = damage;
		Sound(go, 1);
		go.SetActive(true);
		return go;
	}

	[Fact]
	public void BowPowerUpReachesStaminaAndItsBonusReachesEveryArrowsDamage()
	{
		EngineHost.Reset();
		StaminaLogic stamina = LevelStamina();

		GameObject bowGO = new GameObject("HorusBow");
		Bow bow = bowGO.AddComponent<Bow>();
		bow.type = Item.TYPE.HORUS_BOW;
		bow.bonusBow.bonusDamage = 4;
		bow.bonusBow.bonusCostStamina = 2;

		GameObject arrowPrefab = ArrowPrefab(10, 5);

		GameObject characterGO;
		CharacterIAController character = Inactive<CharacterIAController>("Character", out characterGO);
		character.instantArrowParent = new GameObject("ArrowParent");
		character.arrow = arrowPrefab;
		character.timeTense = 1f;
		character.changeBow(bowGO);
		EngineHost.Frame(0.02f);
		Assert.Equal(100f, stamina.currentStamina, 3);

		List<Arrow> shot = new List<Arrow>();
		for(int i = 0; i < 2; i++)
		{
			character.createArrow();
			Arrow nocked = character.instantArrow.GetComponent<Arrow>();
			EngineHost.Frame(0.02f);
			character.throwArrow();
			shot.Add(nocked);
			if(i == 0)
			{
				// The arrow cost 5 and the bow gives 2 back.
				Assert.Equal(97f, stamina.currentStamina, 3);
			}
		}

		// Each arrow gets the bonus once; the prefab keeps its own damage.
		Assert.Equal(14, shot[0].damage.damage);
		Assert.Equal(14, shot[1].damage.damage);
		Assert.Equal(10, arrowPrefab.GetComponent<Arrow>().damage.damage);
		Assert.True(shot[1].isFlaying());

		// A poison tick takes the marked bonus off again.
		shot[0].damage.DesactiveBowBonus();
		Assert.Equal(10, shot[0].damage.damage);
	}

	[Fact]
	public void BracerFiresAllItsSkillsOnlyWhenChargedAndTheBowSpeedsTheRecharge()
	{
		EngineHost.Reset();

		GameObject bracerPrefab = new GameObject("GodBracer");
		Bracer bracer = bracerPrefab.AddComponent<Bracer>();
		bracer.hasSkill = true;
		bracer.timeReloadSkill = 10f;
		bracerPrefab.AddComponent<CountingSkill>();
		bracerPrefab.AddComponent<CountingSkill>();

		GameObject bowGO = new GameObject("BoneBow");
		bowGO.AddComponent<Bow>().bonusBow.bonusRechargeSkill = 1f;

		GameObject characterGO;
		CharacterIAController character = Inactive<CharacterIAController>("Character", out characterGO);
		character.bracerSkillFX = new ParticleSystem[0];
		// As initWeapons does: a hidden copy of the bracer, improved by the bow.
		character.bracerInstance = (GameObject)Object.Instantiate(bracerPrefab, Vector3.down * 5f, Quaternion.identity);
		character.bracerInstance.GetComponent<Bracer>().SetImproveByBow(bowGO.GetComponent<Bow>().bonusBow.bonusRechargeSkill);
		EngineHost.Frame(0.02f);

		Assert.True(character.IsBracerWithSkill());
		Assert.True(character.GetPercReloadSkill() >= 1f);

		character.NotifySkillUsed();
		CountingSkill[] skills = character.bracerInstance.GetComponents<CountingSkill>();
		Assert.Equal(2, skills.Length);
		Assert.All(skills, s => Assert.Equal(1, s.casts));
		Assert.True(character.GetPercReloadSkill() < 0.05f);

		// 10 s of recharge, twice as fast with the bow: charged after 5 s, not before.
		EngineHost.Frames(200, 0.02f);
		Assert.InRange(character.GetPercReloadSkill(), 0.75f, 0.85f);
		EngineHost.Frames(60, 0.02f);
		Assert.True(character.GetPercReloadSkill() >= 1f);
		Assert.All(skills, s => Assert.Equal(1, s.casts));
	}

	[Fact]
	public void ChangingBracerReplacesTheArmourInsteadOfAddingIt()
	{
		EngineHost.Reset();

		// The shipped bracers: the soft one of armour 1, the hard one of armour 3.
		GameObject soft = (GameObject)Resources.Load("Prefabs/Items/Bracers/SoftLeatherBracer");
		GameObject hard = (GameObject)Resources.Load("Prefabs/Items/Bracers/HardLeatherBracer");

		GameObject characterGO;
		CharacterIAController character = Inactive<CharacterIAController>("Character", out characterGO);
		character.changeBracer(soft);
		Assert.Equal(1f, character.armor);
		character.changeBracer(hard);
		Assert.Equal(3f, character.armor);
	}

	[Fact]
	public void ThrownPotionHurtsEachEnemyInItsAreaOnceAndNoneOutside()
	{
		EngineHost.Reset();

		GameObject near = new GameObject("EnemyNear");
		near.transform.position = new Vector3(1f, 0f, 0f);
		near.AddComponent<SphereCollider>().radius = 0.5f;
		GameObject head = new GameObject("Head");
		head.transform.parent = near.transform;
		head.transform.localPosition = new Vector3(0f, 1f, 0f);
		head.AddComponent<SphereCollider>().radius = 0.3f;
		RecordingEnemy nearEnemy = near.AddComponent<RecordingEnemy>();
		nearEnemy.enabled = false;

		GameObject far = new GameObject("EnemyFar");
		far.transform.position = new Vector3(8f, 0f, 0f);
		far.AddComponent<SphereCollider>().radius = 0.5f;
		RecordingEnemy farEnemy = far.AddComponent<RecordingEnemy>();
		farEnemy.enabled = false;

		// The shipped fire potion: 25 fire damage within 3 of where it lands, after 0.6 s of flight.
		GameObject potionGO = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Potions/FirePotion"), new Vector3(0f, 3f, -6f), Quaternion.identity);
		Potion potion = potionGO.GetComponent<Potion>();

		potion.ThrowPotionTo(Vector3.zero);
		EngineHost.Frames(10, 0.02f);
		// Still in the air: nobody hurt yet.
		Assert.Empty(nearEnemy.hits);

		EngineHost.Frames(40, 0.02f);
		Assert.Single(nearEnemy.hits);
		Assert.Equal(Damage.TYPE.FIRE, nearEnemy.hits[0].type);
		Assert.Equal(25, nearEnemy.hits[0].damage);
		Assert.Empty(farEnemy.hits);
		Assert.True(potionGO == null);
	}

	[Fact]
	public void QuiverKeepsTheArrowsSetBeforeTheLevelUntilReset()
	{
		EngineHost.Reset();
		GameObject fire = new GameObject("FireArrow");
		GameObject ice = new GameObject("IceArrow");

		CarcajInventory.Instance.Reset();
		CarcajInventory.Instance.SetItem(0, fire);
		CarcajInventory.Instance.SetItem(1, ice);

		Assert.Same(fire, CarcajInventory.Instance.GetItem(0).GetItemGameObject());
		Assert.Same(ice, CarcajInventory.Instance.GetItem(1).GetItemGameObject());
		// The level reads every slot of a six-slot quiver; unset ones are empty, not missing.
		for(int i = 2; i < 6; i++)
		{
			Assert.True(CarcajInventory.Instance.GetItem(i).IsEmpty());
		}

		// A new choice on the equipment screen starts from an empty quiver.
		CarcajInventory.Instance.Reset();
		CarcajInventory.Instance.SetItem(0, ice);
		Assert.Same(ice, CarcajInventory.Instance.GetItem(0).GetItemGameObject());
		Assert.True(CarcajInventory.Instance.GetItem(1).IsEmpty());
	}
}
