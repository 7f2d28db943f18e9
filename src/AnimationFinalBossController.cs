using UnityEngine;
using System.Collections;

/// <summary>
/// The final boss's clips. The boss has two models, lichMode and armorMode, each with its own
/// Animation and AnimationEventController; ChangeToArmor and ChangeToLich swap the one in use.
/// FinalBossIAController queues its wave spawns and form changes with setAction, and the events
/// of the INVOKE_SIT, INVOKE and CHANGE_MODEL clips run them. The first sitting starts the
/// first invocation, and THROW_MAGIC throws totalFireBalls missiles, one per loop of its clip,
/// then walks again.
/// </summary>
public class AnimationFinalBossController : AnimationEnemyController
{
	private FinalBossIAController boss;
	/// <summary>"Lich" or "Armadura": the suffix of the clips of the model in use.</summary>
	private string form = "Lich";
	private bool firstSit = true;
	private int fireBallsThrown;

	private void Awake()
	{
		useGUILayout = false;
	}

	void Start()
	{
		if (poolFX == null) {
			poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
		}
		enemy = GetComponent<EnemyIAController>();
		boss = enemy as FinalBossIAController;
		moveController = GetComponent<MoveEnemyController>();
		if (boss != null && boss.lichMode != null) {
			UseModel(boss.lichMode, "Lich");
		} else {
			animationController = transform.FindChild("Model").animation;
			animationEventController = transform.FindChild("Model").GetComponent<AnimationEventController>();
			initEventAnimation();
		}
	}

	public override void ActivateEnemy()
	{
		firstSit = true;
		base.ActivateEnemy();
	}

	public void ChangeToArmor()
	{
		SwapModel(boss.lichMode, boss.armorMode, "Armadura");
	}

	public void ChangeToLich()
	{
		SwapModel(boss.armorMode, boss.lichMode, "Lich");
	}

	private void SwapModel(GameObject from, GameObject to, string newForm)
	{
		if (from != null) {
			from.SetActive(false);
		}
		if (to != null) {
			to.SetActive(true);
			UseModel(to, newForm);
		}
	}

	/// <summary>
	/// Plays from this model from now on; the queued action moves to its event controller.
	/// </summary>
	private void UseModel(GameObject model, string newForm)
	{
		form = newForm;
		if (model.animation != null) {
			animationController = model.animation;
		}
		if (model.GetComponent<AnimationEventController>() != null) {
			animationEventController = model.GetComponent<AnimationEventController>();
		}
		setAction(action);
		initEventAnimation();
	}

	/// <summary>
	/// Invocations have two events, the spawn and the return; a form change has one, and the
	/// magic clip one per missile. Registers the clips of the model in use.
	/// </summary>
	public override void initEventAnimation()
	{
		if (animationEventController != null) {
			AddAnimationEvent("Invocar_Sentado_" + form, 0.4f);
			AddAnimationEvent("Invocar_Sentado_" + form, 0.9f);
			AddAnimationEvent("Invocar_" + form, 0.4f);
			AddAnimationEvent("Invocar_" + form, 0.9f);
			AddAnimationEvent("Transformacion_" + form, 0.5f);
			AddAnimationEvent("Lanzar_Magia_" + form, 0.5f);
		}
	}

	public override void changeState()
	{
		EnemyIAController.ENEMY_STATE s = enemy.state;
		if (s == EnemyIAController.ENEMY_STATE.IDLE_SIT) {
			Play("Iddle_Sentado_" + form, WrapMode.Loop);
			if (firstSit && boss != null) {
				// Nothing else calls the first wave: the boss sits one clip, then invokes.
				firstSit = false;
				StartCoroutine(FirstInvoke(animationController["Iddle_Sentado_" + form].length));
			}
		} else if (s == EnemyIAController.ENEMY_STATE.INVOKE_SIT) {
			Play("Invocar_Sentado_" + form, WrapMode.Once);
		} else if (s == EnemyIAController.ENEMY_STATE.INVOKE) {
			Play("Invocar_" + form, WrapMode.Once);
		} else if (s == EnemyIAController.ENEMY_STATE.CHANGE_MODEL) {
			Play("Transformacion_" + form, WrapMode.Once);
		} else if (s == EnemyIAController.ENEMY_STATE.THROW_MAGIC) {
			fireBallsThrown = 0;
			setAction(ThrowMagic);
			Play("Lanzar_Magia_" + form, WrapMode.Loop);
		} else if (s == EnemyIAController.ENEMY_STATE.STUN || s == EnemyIAController.ENEMY_STATE.STUN_LICH || s == EnemyIAController.ENEMY_STATE.STUN_ARMOR) {
			Play("Stun_" + form, WrapMode.Loop);
		} else if (s == EnemyIAController.ENEMY_STATE.FINISH_PATH) {
			Play("Iddle_" + form, WrapMode.Loop);
		} else {
			// MOVE_LICH, MOVE_ARMOR and every other walking state walk with the model in use.
			Play("Caminar_" + form, WrapMode.Loop);
		}
		previousState = s;
	}

	public override void onceAnimation()
	{
		if (enemy.IsDead) {
			// FinalBossIAController wins the level by itself three seconds after the death.
			previousState = EnemyIAController.ENEMY_STATE.DEAD;
			Play("Muerte_" + form, WrapMode.ClampForever);
		} else {
			previousState = enemy.state;
		}
	}

	private void Play(string clip, WrapMode wrap)
	{
		animationController[clip].speed = offsetFrozen;
		animationController[clip].wrapMode = wrap;
		animationController.CrossFade(clip, 0.2f);
		currentAnimation = clip;
	}

	private IEnumerator FirstInvoke(float time)
	{
		yield return new WaitForSeconds(time);
		if (enemy.state == EnemyIAController.ENEMY_STATE.IDLE_SIT) {
			boss.WaveFinished();
		}
	}

	/// <summary>
	/// One missile per event, from the right and left hands in turn; after the last one the boss
	/// walks on in its form.
	/// </summary>
	private void ThrowMagic()
	{
		if (enemy.state != EnemyIAController.ENEMY_STATE.THROW_MAGIC) {
			return;
		}
		if (fireBallsThrown < boss.totalFireBalls && boss.magicMissile != null) {
			Transform hand = fireBallsThrown % 2 == 0 ? boss.magicMissileRight : boss.magicMissileLeft;
			Vector3 pos = hand != null ? hand.position : transform.position;
			GameObject missile = Instantiate(boss.magicMissile, pos, Quaternion.identity) as GameObject;
			ThrowableObject throwable = missile.GetComponent<ThrowableObject>();
			if (throwable != null) {
				throwable.SetDamage(enemy.enemyDamageDistance);
			}
		}
		fireBallsThrown++;
		if (fireBallsThrown >= boss.totalFireBalls) {
			setAction(null);
			enemy.ChangeStateTo(form == "Lich" ? EnemyIAController.ENEMY_STATE.MOVE_LICH : EnemyIAController.ENEMY_STATE.MOVE_ARMOR);
		}
	}
}
