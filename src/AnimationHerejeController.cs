/*
 * Maps each change in an enemy's behaviour state to a clip on the legacy Animation component of
 * its "Model" child. changeState reads the inherited previousState and the live enemy.state and
 * looks the pair up in a fixed table of if/else branches. For a listed pair it sets the chosen
 * clip's speed to offsetFrozen, cross-fades to it over 0.2 seconds, and records the clip in
 * currentAnimation and the state in previousState. Entering SPECIAL_MOVE rolls a random number to
 * pick one of two clips and writes that clip's length back to enemy.timeSpecialMove, and entering
 * DESTROY_OBSTACLE hands PlayFireExplossion to setAction. Start must run before changeState,
 * because it fills the component references that every branch dereferences.
 */
using UnityEngine;

/// <summary>
/// Adds to AnimationEnemyController only this enemy's transition table, the animation event set-up,
/// the explosion hook and the component lookups. The fields it reads and writes
/// (animationController, enemy, previousState, currentAnimation, offsetFrozen,
/// percSpecialAnimation) come from that base.
/// </summary>
public class AnimationHerejeController : AnimationEnemyController
{
	/// <summary>
	/// Public so it can be assigned in the Unity inspector. Start never looks it up, so if it is
	/// left unassigned the first PlayFireExplossion call throws a NullReferenceException.
	/// </summary>
	public ExplossionManager explossionManager;

	/// <summary>
	/// previousState selects the outer branch and enemy.state the inner one. Only the pairs listed
	/// below do anything: for any other pair no clip changes and previousState keeps its value, so
	/// the same outer branch is tested again on the next call. Every handled pair ends by copying
	/// enemy.state into previousState, and that copy is what moves the table forward; without it
	/// the same transition would fire again on every call. No branch lists a state as its own
	/// successor, so repeated calls with an unchanged state fall through with no effect.
	/// </summary>
	public override void changeState()
	{
		// From IDDLE, all three locomotion states (MOVING, RUN and MOVING_IN_LINE) fade to the
		// same walk cycle at the same offsetFrozen speed, so RUN looks the same as MOVING here.
		if (previousState.Equals(EnemyIAController.ENEMY_STATE.IDDLE))
		{
			if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING))
			{
				// Speed is written on the clip's AnimationState before CrossFade, so the clip
				// fades in already at that rate. The indexer needs a clip with exactly this name
				// on the Animation component; otherwise it returns null and this line throws.
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				// CrossFade blends from whatever is playing to this clip over 0.2 seconds and
				// fades other clips on the same layer out, which is its default
				// PlayMode.StopSameLayer.
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				// Keeps the name of the clip just faded to; nothing in this class reads it back.
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.RUN))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING_IN_LINE))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.STUN))
			{
				// STUN fades to Iddle_Stun_General_Small from every outer branch that lists it,
				// with the same speed and fade time, so a change to the stun look must be made in
				// each of those branches.
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		}
		else if (previousState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY)
		{
			// Every branch that enters WAIT_FRONT_ENEMY fades to Iddle_Hereje, so while waiting
			// the idle clip is showing. A successor not listed here leaves that clip playing.
			if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING_IN_LINE))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING) || enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING_IN_LINE))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.STUN))
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.SPECIAL_MOVE))
			{
				// Defaults to the idle clip; only a roll below percSpecialAnimation swaps in the
				// special clip.
				string animationName = "Iddle_Hereje";
				// Random.Range with int arguments excludes the upper bound, so
				// currentPercentageSpecial runs from 0 to 98, which is 99 values. With
				// percSpecialAnimation at 30, rolls 0 to 29 pick the special clip: 30 of 99, about
				// 30.3 percent. At 0 the special clip is never picked, and at 99 or more it is
				// always picked.
				int currentPercentageSpecial = Random.Range(0, 99);
				if (currentPercentageSpecial < percSpecialAnimation)
				{
					animationName = "Especial_General_Small";
				}
				animationController[animationName].speed = offsetFrozen;
				// The chosen clip's length in seconds goes to enemy.timeSpecialMove, so the idle
				// and special choices give different durations. AnimationState.length is the
				// clip's own length and does not change with the speed set just above.
				enemy.timeSpecialMove = animationController[animationName].length;
				animationController.CrossFade(animationName, 0.2f);
				currentAnimation = animationName;
				previousState = enemy.state;
			}
		}
		else if (previousState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE)
		{
			// From MOVING_IN_LINE, clearing an obstacle, waiting behind another enemy and both
			// cover states all stop on the idle clip, while STUN and SPECIAL_MOVE are handled as
			// in the other branches.
			if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE))
			{
				// setAction receives PlayFireExplossion before the fade to Iddle_Hereje, the clip
				// that initEventAnimation registers through AddAnimationEvent. Every
				// DESTROY_OBSTACLE entry in the table pairs setAction with this same idle clip.
				setAction(PlayFireExplossion);
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING))
			{
				// Every branch that enters MOVING or MOVING_IN_LINE uses the walk cycle, so only
				// previousState changes here and no new fade is issued to the clip already
				// playing.
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY))
			{
				// Waiting behind another enemy and both cover moves stand on the idle clip.
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.COVER_MOVE))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.STUN))
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.SPECIAL_MOVE))
			{
				string animationName = "Iddle_Hereje";
				int currentPercentageSpecial = Random.Range(0, 99);
				// Same roll as in the WAIT_FRONT_ENEMY branch: a value from 0 to 98 compared
				// against percSpecialAnimation.
				if (currentPercentageSpecial < percSpecialAnimation)
				{
					animationName = "Especial_General_Small";
				}
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				animationController.CrossFade(animationName, 0.2f);
				currentAnimation = animationName;
				previousState = enemy.state;
			}
		}
		else if (previousState == EnemyIAController.ENEMY_STATE.MOVING)
		{
			// MOVING lists the most successors of any outer branch: ten states, covering special
			// move, obstacle, walls, run, waiting, cover, stun and line movement.
			if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.SPECIAL_MOVE))
			{
				string animationName = "Iddle_Hereje";
				int currentPercentageSpecial = Random.Range(0, 99);
				if (currentPercentageSpecial < percSpecialAnimation)
				{
					animationName = "Especial_General_Small";
				}
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				animationController.CrossFade(animationName, 0.2f);
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE))
			{
				setAction(PlayFireExplossion);
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.IN_MINI_WALL))
			{
				// Both wall states halt locomotion on the idle clip.
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.RUN))
			{
				// RUN issues a fade to the walk clip that is already showing after MOVING, so the
				// visible animation stays the same.
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.COVER_MOVE))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.STUN))
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING_IN_LINE))
			{
				// Mirror of the MOVING_IN_LINE to MOVING case: no fade, only the recorded state
				// changes.
				previousState = enemy.state;
			}
		}
		else if (previousState == EnemyIAController.ENEMY_STATE.RUN)
		{
			// From RUN only four successors are listed. Any other new state leaves the walk clip
			// playing and previousState at RUN until enemy.state reaches a listed one.
			if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE))
			{
				setAction(PlayFireExplossion);
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.IN_MINI_WALL))
			{
				setAction(action);
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
		}
		else if (previousState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
		{
			// Leaving SPECIAL_MOVE returns to the walk cycle for any locomotion state.
			// enemy.timeSpecialMove, set on entry, is not touched on the way out.
			if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.RUN))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.STUN))
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE))
			{
				setAction(PlayFireExplossion);
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING_IN_LINE))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
		}
		else if (previousState == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
		{
			// After an obstacle is cleared, the enemy resumes on the walk cycle or is stunned;
			// setAction is not called again on the way out.
			if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING_IN_LINE))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.RUN))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.STUN))
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		}
		else if (previousState == EnemyIAController.ENEMY_STATE.HIT)
		{
			// HIT and HIT_CRITICAL have identical successor lists and clips. Editing one branch
			// without the other makes the two hit kinds animate differently afterwards.
			if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.RUN))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.SPECIAL_MOVE))
			{
				string animationName = "Iddle_Hereje";
				// Same 0 to 98 roll against percSpecialAnimation as in the other SPECIAL_MOVE
				// entries.
				int currentPercentageSpecial = Random.Range(0, 99);
				if (currentPercentageSpecial < percSpecialAnimation)
				{
					animationName = "Especial_General_Small";
				}
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				animationController.CrossFade(animationName, 0.2f);
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE))
			{
				setAction(PlayFireExplossion);
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				// Writes the constant rather than enemy.state, but in this branch they hold the
				// same value, so the result matches the other DESTROY_OBSTACLE entries.
				previousState = EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING_IN_LINE))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.STUN))
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
		}
		else if (previousState == EnemyIAController.ENEMY_STATE.HIT_CRITICAL)
		{
			if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.RUN))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.SPECIAL_MOVE))
			{
				string animationName = "Iddle_Hereje";
				// Same roll and length hand-off as the HIT branch's SPECIAL_MOVE case.
				int currentPercentageSpecial = Random.Range(0, 99);
				if (currentPercentageSpecial < percSpecialAnimation)
				{
					animationName = "Especial_General_Small";
				}
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				animationController.CrossFade(animationName, 0.2f);
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE))
			{
				setAction(PlayFireExplossion);
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING_IN_LINE))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.STUN))
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
		}
		else if (previousState == EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL)
		{
			// Leaving the enemy wall returns to the walk cycle for all three locomotion states, or
			// to the stun clip.
			if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.RUN))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING_IN_LINE))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.STUN))
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		}
		else if (previousState == EnemyIAController.ENEMY_STATE.COVER_MOVE)
		{
			// COVER_MOVE has the same four successors and clips as IN_ENEMY_WALL.
			if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.RUN))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING_IN_LINE))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.STUN))
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		}
		else if (previousState == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
		{
			// COVER_STATIC_MOVE and COVER_STATIC_IDDLE switch to each other on Iddle_Hereje in
			// both directions. Every entry into either state uses that clip, so toggling between
			// them re-issues a fade to the clip already showing, and the pose does not visibly
			// change.
			if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.STUN))
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
		}
		else if (previousState == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE)
		{
			if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING_IN_LINE))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.STUN))
			{
				animationController["Iddle_Stun_General_Small"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Stun_General_Small", 0.2f);
				currentAnimation = "Iddle_Stun_General_Small";
				previousState = enemy.state;
			}
		}
		else if (previousState == EnemyIAController.ENEMY_STATE.STUN)
		{
			// Recovering from STUN can lead to locomotion, waiting, a special-move roll or
			// obstacle clearing. It is also, besides COVER_STATIC_MOVE, the only outer branch that
			// lists COVER_STATIC_IDDLE as a successor.
			if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING_IN_LINE))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.MOVING))
			{
				animationController["Ciclo_Caminar_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Ciclo_Caminar_Hereje", 0.2f);
				currentAnimation = "Ciclo_Caminar_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.SPECIAL_MOVE))
			{
				string animationName = "Iddle_Hereje";
				// Fresh roll on each entry, so consecutive special moves can pick different clips.
				int currentPercentageSpecial = Random.Range(0, 99);
				if (currentPercentageSpecial < percSpecialAnimation)
				{
					animationName = "Especial_General_Small";
				}
				animationController[animationName].speed = offsetFrozen;
				enemy.timeSpecialMove = animationController[animationName].length;
				animationController.CrossFade(animationName, 0.2f);
				currentAnimation = animationName;
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE))
			{
				// Same explosion hand-off as the other DESTROY_OBSTACLE entries, so a stunned
				// enemy can start clearing an obstacle directly.
				setAction(PlayFireExplossion);
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.IN_ENEMY_WALL))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.COVER_MOVE))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
			else if (enemy.state.Equals(EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE))
			{
				animationController["Iddle_Hereje"].speed = offsetFrozen;
				animationController.CrossFade("Iddle_Hereje", 0.2f);
				currentAnimation = "Iddle_Hereje";
				previousState = enemy.state;
			}
		}
	}

	/// <summary>
	/// Adds one event to the idle clip through the inherited AddAnimationEvent, but only when an
	/// AnimationEventController was found on the Model child; without one, the call is skipped and
	/// the clip gets no event.
	/// </summary>
	public override void initEventAnimation()
	{
		if (animationEventController != null)
		{
			AddAnimationEvent("Iddle_Hereje", 1.9f);
		}
	}

	/// <summary>
	/// The callback that changeState passes to setAction on every move into DESTROY_OBSTACLE; it
	/// only forwards to the assigned ExplossionManager.
	/// </summary>
	public void PlayFireExplossion()
	{
		explossionManager.PlayExplossion();
	}

	/// <summary>
	/// Setting useGUILayout to false makes Unity skip the GUILayout pass it would otherwise run for
	/// this behaviour's OnGUI.
	/// </summary>
	private void Awake()
	{
		useGUILayout = false;
	}

	private void Start()
	{
		// poolFX may already be set in the inspector; only when it is not is the scene searched
		// for an object named PoolFX. If no such object exists, GetComponent is called on null and
		// throws.
		if (poolFX == null)
		{
			poolFX = GameObject.Find("PoolFX").GetComponent<PoolFX>();
		}
		// Both lookups expect a direct child named Model. FindChild returns null when that child
		// is missing, and the property access then throws. animationController must be filled
		// before any changeState call, since every branch indexes it.
		animationController = base.transform.FindChild("Model").animation;
		animationEventController = base.transform.FindChild("Model").GetComponent<AnimationEventController>();
		// enemy and moveController are taken from this same GameObject, and every changeState
		// branch reads enemy.state.
		enemy = GetComponent<EnemyIAController>();
		moveController = GetComponent<MoveEnemyController>();
		// Called last because it reads animationEventController, which is set two lines above.
		initEventAnimation();
	}

	/// <summary>
	/// Performs the same four steps that each changeState branch writes out: set the speed to
	/// offsetFrozen, cross-fade, record the clip, then copy enemy.state into previousState. A
	/// caller therefore also advances the transition table, not just the clip.
	/// </summary>
	private void SetAnimation(string animationName, float crossFadeTime)
	{
		animationController[animationName].speed = offsetFrozen;
		animationController.CrossFade(animationName, crossFadeTime);
		currentAnimation = animationName;
		previousState = enemy.state;
	}
}
