/*
 * Drives the animation clips, sounds and effects of one enemy type on top of
 * AnimationEnemyController. Start caches the shared effect pool and the sibling and child
 * components, then registers timed events on the magic and attack clips. onceAnimation plays
 * one-shot death and hit clips and, through launchAnimation callbacks, moves the enemy to its next
 * state. changeState is a transition table keyed on the pair (previousState, enemy.state): each
 * listed pair cross-fades a clip and updates previousState, and an unlisted pair does nothing.
 * HealthEffect is the action bound with setAction when the magic clip starts; it heals nearby
 * enemies and plays sound and effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationFraileController : AnimationEnemyController {

	/// <summary>
	/// Counts HealthEffect calls so the heal sound plays only on every second call and not on every
	/// one.
	/// </summary>
	private int healthCounter;

	private SoundController soundController;

	/// <summary>
	/// Heals every other enemy whose collider lies within radiousHealtRestore of this one, by a
	/// third of percHealthRestore per call. Three events are registered on the magic clip, so if
	/// each one runs the bound action once, the three heals add up to the full percentage. enemy
	/// must be a FraileIAController: otherwise the as cast yields null and reading its fields
	/// throws.
	/// </summary>
	public virtual void HealthEffect() {
		Collider[] collidersColision = Physics.OverlapSphere(transform.position, (enemy as FraileIAController).radiousHealtRestore);
		// The list is seeded with this enemy, so the caster never heals itself. It also catches
		// repeats, because one root object with several colliders in the sphere is healed once,
		// not once per collider.
		List<EnemyIAController> enemysDamage = new List<EnemyIAController>();
		enemysDamage.Add(enemy);
		foreach(Collider collider in collidersColision) {
			// This local enemy hides the inherited field, which is why the field is read below as
			// this.enemy.
			EnemyIAController enemy = collider.transform.root.GetComponent<EnemyIAController>();
			// Tag and component are taken from the root transform, so colliders on child objects
			// count as their owning enemy.
			if(Utils.SafeCompare(collider.transform.root.tag, "enemy") && !enemysDamage.Contains(enemy)) {
				enemysDamage.Add(enemy);
				enemy.RestoreHealt((this.enemy as FraileIAController).percHealthRestore / 3f);
			}
		}

		// Trace: first call sets the counter to 1 and stays silent; second call reaches 2, plays
		// sound 3 and resets to 0; the pattern repeats.
		healthCounter++;
		if(healthCounter >= 2) {
			soundController.Play(3, 0);
			healthCounter = 0;
		}

		// The heal effect is played at the caster's position on every call, even when no other
		// enemy was in range.
		AnimationEnemyController.poolFX.Play((this.enemy as FraileIAController).healthFX, transform.position, true);
	}

	void Awake() {
		// Turns off Unity's OnGUI layout pass for this component.
		useGUILayout = false;
	}


	// Use this for initialization
	void Start() {
		// poolFX is static and shared by all enemy animation controllers, so only the first
		// controller to start looks up the object named PoolFX.
		if(AnimationEnemyController.poolFX == null) {
			AnimationEnemyController.poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
		}

		soundController = GetComponent<SoundController>();
		// Clips and the event controller live on a child named Model, which must exist or
		// FindChild returns null and these lines throw.
		animationController = transform.FindChild("Model").animation;
		animationEventController = transform.FindChild("Model").GetComponent<AnimationEventController>();
		enemy = GetComponent<EnemyIAController>();
		moveController = GetComponent<MoveEnemyController>();
		// Must run after animationEventController is assigned, because initEventAnimation
		// registers nothing while that field is null.
		initEventAnimation();
	}

	public override void initEventAnimation() {
		// Without an event controller on Model no clip events are registered.
		if(this.animationEventController != null) {
			// Three events on the magic clip, one second apart.
			AddAnimationEvent("Magia_Fraile", 2.5f);
			AddAnimationEvent("Magia_Fraile", 3.5f);
			AddAnimationEvent("Magia_Fraile", 4.5f);
			// Two events on the attack clip.
			AddAnimationEvent("Ataque_Fraile", 1f);
			AddAnimationEvent("Ataque_Fraile", 2.25f);
		}
	}

	/// <summary>
	/// Plays the one-shot clips for death, hit and critical hit, each of which hands the state back
	/// to the enemy when it finishes.
	/// </summary>
	public override void onceAnimation() {
		// Death is tested first, so a dead enemy never starts a hit clip.
		if(enemy.IsDead) {
			// previousState becomes DEAD, and changeState has no DEAD branch, so later state
			// changes play nothing over the death clip.
			previousState = EnemyIAController.ENEMY_STATE.DEAD;
			// Stays empty for EXPLOSIVE and for any type not listed, so launchAnimation below
			// receives an empty name in those cases.
			string animation = string.Empty;
			//Animaciones y Eventos de muerte
			if(typeOfDead == Damage.TYPE.NORMAL || typeOfDead == Damage.TYPE.STUN || typeOfDead == Damage.TYPE.POISON) {
				animation = "Muerte_Fraile";
			}
			else if(typeOfDead == Damage.TYPE.FIRE) {
				animation = "Fatality_Fire_Fraile";
				// The fire and electric effects run as coroutines beside the death clip, each with
				// its own delay.
				base.StartCoroutine(PlayEffectFire(2.75f));
			}
			else if(typeOfDead == Damage.TYPE.ELECTRIC) {
				animation = "Fatality_Electric_Fraile";
				base.StartCoroutine(PlayEffectElectric(1.6f));
			}
			else if(typeOfDead == Damage.TYPE.ICE) {
				animation = "Fatality_Ice_Fraile";
				// Ice death plays its clip directly and moves to FROZEN_DEAD instead of DESTROY,
				// which is why it is excluded from the launchAnimation call below.
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.FROZEN_DEAD);
			}
			else if(typeOfDead == Damage.TYPE.EXPLOSIVE) {
				// Explosive death shows only the small skull explosion effect, for 2 time units.
				AnimationEnemyController.poolFX.Play(PoolFX.FX_TYPE.SKULL_EXPLODE_SMALL, transform.position, 2f);
			}

			// Every death type except ice ends in DESTROY once launchAnimation runs its callback.
			if(typeOfDead != Damage.TYPE.ICE) {
				base.StartCoroutine(launchAnimation(animation, () => {
					enemy.ChangeStateTo(EnemyIAController.ENEMY_STATE.DESTROY);
				}, 0.2f));
			}
		}
		else if(enemy.state == EnemyIAController.ENEMY_STATE.HIT) {
			// A hit that interrupts SPECIAL_MOVE, COVER_MOVE, STUN or NONE resets the enemy's
			// moving timer; hits from other states keep it.
			if(previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				enemy.ResetTimeMoving();
			}
			else if(previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE || previousState == EnemyIAController.ENEMY_STATE.STUN || previousState == EnemyIAController.ENEMY_STATE.NONE) {
				enemy.ResetTimeMoving();
			}
			previousState = EnemyIAController.ENEMY_STATE.HIT;
			// The tower-hit clip replaces the normal one only once, because hitFromTower is
			// cleared as soon as it is used.
			string animation = "Danio_01_Fraile";
			if(hitFromTower) {
				animation = "Danio_Torre_Fraile";
				hitFromTower = false;
			}
			// waitingReturnAnimation stays true until the hit clip's callback clears it.
			waitingReturnAnimation = true;
			base.StartCoroutine(launchAnimation(animation, () => {
				waitingReturnAnimation = false;
				// Returns the enemy to its last valid state, with STOP passed for both arguments;
				// changeState then maps HIT to that state.
				enemy.ChangeStateTo(enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.STOP, EnemyIAController.ENEMY_STATE.STOP));
			}, 0.2f));
		}
		else if(enemy.state == EnemyIAController.ENEMY_STATE.HIT_CRITICAL) {
			// Unlike a normal hit, a critical hit resets the moving timer only when it interrupts
			// SPECIAL_MOVE.
			if(previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				enemy.ResetTimeMoving();
			}
			previousState = EnemyIAController.ENEMY_STATE.HIT_CRITICAL;
			waitingReturnAnimation = true;
			base.StartCoroutine(launchAnimation("Danio_Critico_Fraile", () => {
				waitingReturnAnimation = false;
				enemy.ChangeStateTo(enemy.GetLastValidState(EnemyIAController.ENEMY_STATE.STOP, EnemyIAController.ENEMY_STATE.STOP));
			}, 0.2f));
		}
	}

	/// <summary>
	/// Every branch sets the clip speed to offsetFrozen, cross-fades over 0.2, records
	/// currentAnimation and stores the new previousState. Movement states use the walk cycle; STUN
	/// uses the stun clip; WAIT_FRONT_ENEMY uses idle; SPECIAL_MOVE, COVER_MOVE and IN_ENEMY_WALL
	/// use the magic clip with HealthEffect; DESTROY_OBSTACLE and IN_MINI_WALL use the attack clip
	/// with action. A pair not listed leaves previousState as it is, so the same pair is checked
	/// again on the next call.
	/// </summary>
	public override void changeState() {
		// From NONE only the three movement states start a clip; any other state waits here.
		if(previousState == EnemyIAController.ENEMY_STATE.NONE) {
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING || enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				String animation = "Stun_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				// The magic clip binds HealthEffect through setAction before the clip starts.
				setAction(HealthEffect);
				animationController["Magia_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Magia_Fraile", 0.2f);
				currentAnimation = "Magia_Fraile";
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
			if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				// The attack clip binds the inherited action, not HealthEffect, so each clip
				// carries its own callback.
				setAction(action); //Lanza evento Ataque
				animationController["Ataque_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Fraile", 0.2f);
				currentAnimation = "Ataque_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				// Only the stored state changes, because both states use the walk cycle that is
				// already playing.
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController["Iddle_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Fraile", 0.2f);
				currentAnimation = "Iddle_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				setAction(HealthEffect);
				animationController["Magia_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Magia_Fraile", 0.2f);
				currentAnimation = "Magia_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				String animation = "Stun_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				setAction(HealthEffect);
				animationController["Magia_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Magia_Fraile", 0.2f);
				currentAnimation = "Magia_Fraile";
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.MOVING) {
			if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				setAction(HealthEffect);
				animationController["Magia_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Magia_Fraile", 0.2f);
				currentAnimation = "Magia_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				setAction(action);
				animationController["Ataque_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Fraile", 0.2f);
				currentAnimation = "Ataque_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL) {
				setAction(action);
				animationController["Ataque_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Fraile", 0.2f);
				currentAnimation = "Ataque_Fraile";
				// IN_MINI_WALL is stored as DESTROY_OBSTACLE because there is no IN_MINI_WALL
				// branch; the exits from DESTROY_OBSTACLE then apply.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
				// Blocked by an enemy wall, this enemy casts the heal instead of attacking.
				setAction(HealthEffect);
				animationController["Magia_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Magia_Fraile", 0.2f);
				currentAnimation = "Magia_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController["Iddle_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Fraile", 0.2f);
				currentAnimation = "Iddle_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				setAction(HealthEffect);
				animationController["Magia_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Magia_Fraile", 0.2f);
				currentAnimation = "Magia_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				String animation = "Stun_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				// As with the reverse change, the walk cycle keeps playing and only the stored
				// state changes.
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.RUN) {
			// From RUN both obstacle states are stored as DESTROY_OBSTACLE, so they share one set
			// of exits.
			if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				setAction(action);
				animationController["Ataque_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Fraile", 0.2f);
				currentAnimation = "Ataque_Fraile";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_MINI_WALL) {
				setAction(action);
				animationController["Ataque_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Fraile", 0.2f);
				currentAnimation = "Ataque_Fraile";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
				setAction(HealthEffect);
				animationController["Magia_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Magia_Fraile", 0.2f);
				currentAnimation = "Magia_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				animationController["Ciclo_Caminar_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Fraile", 0.2f);
				currentAnimation = "Ciclo_Caminar_Fraile";
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				String animation = "Stun_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				setAction(action);
				animationController["Ataque_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Fraile", 0.2f);
				currentAnimation = "Ataque_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController["Iddle_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Fraile", 0.2f);
				currentAnimation = "Iddle_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				String animation = "Stun_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.HIT) {
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				setAction(HealthEffect);
				animationController["Magia_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Magia_Fraile", 0.2f);
				currentAnimation = "Magia_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				setAction(action);
				animationController["Ataque_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Fraile", 0.2f);
				currentAnimation = "Ataque_Fraile";
				// Stored as DESTROY_OBSTACLE explicitly, though enemy.state equals it in this
				// branch too.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				String animation = "Stun_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController["Iddle_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Fraile", 0.2f);
				currentAnimation = "Iddle_Fraile";
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.HIT_CRITICAL) {
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				setAction(HealthEffect);
				animationController["Magia_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Magia_Fraile", 0.2f);
				currentAnimation = "Magia_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				setAction(action);
				animationController["Ataque_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Fraile", 0.2f);
				currentAnimation = "Ataque_Fraile";
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				String animation = "Stun_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController["Iddle_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Fraile", 0.2f);
				currentAnimation = "Iddle_Fraile";
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				String animation = "Stun_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.RUN) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.STUN) {
				String animation = "Stun_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
			}
		}
		else if(previousState == EnemyIAController.ENEMY_STATE.STUN) {
			if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
				animationController["Iddle_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Fraile", 0.2f);
				currentAnimation = "Iddle_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.MOVING) {
				String animation = "Ciclo_Caminar_Fraile";
				animationController[animation].speed = offsetFrozen;
				animationController.CrossFade(animation, 0.2f);
				currentAnimation = animation;
				previousState = enemy.state;
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
				setAction(HealthEffect);
				animationController["Magia_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Magia_Fraile", 0.2f);
				currentAnimation = "Magia_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
				setAction(action);
				animationController["Ataque_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Ataque_Fraile", 0.2f);
				currentAnimation = "Ataque_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL) {
				setAction(HealthEffect);
				animationController["Magia_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Magia_Fraile", 0.2f);
				currentAnimation = "Magia_Fraile";
				previousState = enemy.state;
			}
			else if(enemy.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
				setAction(HealthEffect);
				animationController["Magia_Fraile"].speed = offsetFrozen;
				animationController.CrossFade("Magia_Fraile", 0.2f);
				currentAnimation = "Magia_Fraile";
				previousState = enemy.state;
			}
		}
	}
}
