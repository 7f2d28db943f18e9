/*
 * Moves and turns an enemy along its path each physics step according to its current AI state, and
 * handles arrival at a path's finish waypoint. calculateMove sorts states three ways:
 * path-following states advance along pathEnemyInfo.miniPath, facing states hold position while
 * turning toward the character, and the rest stand still. ChangeWP reacts to the finish waypoint
 * by configuring the AI controller, switching state and asking PathLogic for the next waypoint,
 * which feeds the following path moves.
 */
using UnityEngine;
using System.Collections;

public class MoveEnemyFBController : MoveEnemyController {

	public float speedStun;

	/// <summary>
	/// Movement only runs once pathRoot is assigned; until then the enemy is left where it is.
	/// </summary>
	private void FixedUpdate(){
		if(pathRoot != null){
			calculateMove();
		}
	}

	/// <summary>
	/// This override only waits timeToWaitEnemy seconds and changes no state.
	/// </summary>
	protected override IEnumerator DetectMoveWaitEnemy() {
		yield return new WaitForSeconds(timeToWaitEnemy);
	}

	/// <summary>
	/// Reads the pose once into currentPos and targetRotation, picks a branch by enemyIA.state,
	/// then writes newPosition back to the transform at the end. A state with no branch keeps
	/// currentPos and leaves speed unchanged.
	/// </summary>
	public override void calculateMove(){
		Quaternion targetRotation = transformEnemy.rotation;
		Vector3 currentPos = transformEnemy.position;
		Vector3 newPosition = currentPos;
		////////////////////////////////////////////////////////////////
		////////////////////////////////////////////////////////////////
		////ESTADOS
		////////////////////////////////////////////////////////////////
		if(enemyIA.state == EnemyIAController.ENEMY_STATE.IDDLE){
			// Still states set speed to zero and keep the current position.
			speed = 0;
			newPosition = transformEnemy.position;
		}
		else if(enemyIA.state == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE) {
			// Path speed is scaled by offsetFrozen, e.g. speedMoving 4 with offsetFrozen 0.5 gives
			// 2.
			speed = speedMoving * offsetFrozen;
			// step and targetRotation are passed by ref, so whatever MoveOnPath writes is kept in
			// pathEnemyInfo for the next step and used by the rotation below; pingpong is set to
			// true.
			newPosition = Spline.MoveOnPath(pathEnemyInfo.miniPath, currentPos, ref pathEnemyInfo.step, ref targetRotation, speed, 100, easingType, pingpong:true);
			// Zeroing x and z keeps only the y and w parts, so the target turns about the vertical
			// axis; the slerp then moves fixedDeltaTime*10 of the way, 0.2 at a 0.02 step.
			targetRotation.x = 0;
			targetRotation.z = 0;
			transformEnemy.rotation = Quaternion.Slerp(transformEnemy.rotation, targetRotation, Time.fixedDeltaTime * 10);
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.DEAD) {
			speed = 0;
			newPosition = transformEnemy.position;
			// The enemy stays put and eases its forward toward the character at rate
			// fixedDeltaTime*5, 0.1 of the remaining turn at a 0.02 step; the same facing code
			// repeats in the other stationary states below.
			Vector3 vecToTarget = characterObject.transform.position - currentPos;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, vecToTarget, Time.fixedDeltaTime * 5);
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE) {
			speed = 0;
			newPosition = transformEnemy.position;
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.HIT) {
			// HIT, HIT_CRITICAL and DESTROY likewise freeze position without turning.
			speed = 0;
			newPosition = transformEnemy.position;
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.HIT_CRITICAL) {
			speed = 0;
			newPosition = transformEnemy.position;
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.DESTROY) {
			speed = 0;
			newPosition = transformEnemy.position;
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.MOVING) {
			speed = speedMoving * offsetFrozen;
			newPosition = Spline.MoveOnPath(pathEnemyInfo.miniPath, currentPos, ref pathEnemyInfo.step, ref targetRotation, speed, 100, easingType, pingpong:true);
			targetRotation.x = 0;
			targetRotation.z = 0;
			transformEnemy.rotation = Quaternion.Slerp(transformEnemy.rotation, targetRotation, Time.fixedDeltaTime * 10);
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE) {
			speed = 0;
			newPosition = transformEnemy.position;
			Vector3 vecToTarget = characterObject.transform.position - currentPos;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, vecToTarget, Time.fixedDeltaTime * 5);
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY) {
			speed = 0;
			newPosition = transformEnemy.position;
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.COVER_MOVE) {
			speed = 0;
			newPosition = transformEnemy.position;
			Vector3 vecToTarget = characterObject.transform.position - currentPos;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, vecToTarget, Time.fixedDeltaTime * 5);
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE) {
			speed = 0;
			newPosition = transformEnemy.position;
			Vector3 vecToTarget = characterObject.transform.position - currentPos;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, vecToTarget, Time.fixedDeltaTime * 5);
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE) {
			speed = 0;
			newPosition = transformEnemy.position;
			Vector3 vecToTarget = characterObject.transform.position - currentPos;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, vecToTarget, Time.fixedDeltaTime * 5);
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.FROZEN_DEAD) {
			speed = 0;
			newPosition = transformEnemy.position;
			Vector3 vecToTarget = characterObject.transform.position - currentPos;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, vecToTarget, Time.fixedDeltaTime * 5);
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.STUN) {
			// STUN follows the path at speedStun, which is not scaled by offsetFrozen.
			speed = speedStun;
			newPosition = Spline.MoveOnPath(pathEnemyInfo.miniPath, currentPos, ref pathEnemyInfo.step, ref targetRotation, speed, 100, easingType, pingpong:true);
			targetRotation.x = 0;
			targetRotation.z = 0;
			transformEnemy.rotation = Quaternion.Slerp(transformEnemy.rotation, targetRotation, Time.fixedDeltaTime * 10);
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.INFINITY_IDDLE) {
			speed = 0;
			newPosition = transformEnemy.position;
			Vector3 vecToTarget = characterObject.transform.position - currentPos;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, vecToTarget, Time.fixedDeltaTime * 5);
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE) {
			speed = 0;
			newPosition = transformEnemy.position;
			Vector3 vecToTarget = characterObject.transform.position - currentPos;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, vecToTarget, Time.fixedDeltaTime * 5);
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.MOVE_LICH) {
			speed = speedMoving * offsetFrozen;
			newPosition = Spline.MoveOnPath(pathEnemyInfo.miniPath, currentPos, ref pathEnemyInfo.step, ref targetRotation, speed, 100, easingType, pingpong:true);
			targetRotation.x = 0;
			targetRotation.z = 0;
			transformEnemy.rotation = Quaternion.Slerp(transformEnemy.rotation, targetRotation, Time.fixedDeltaTime * 10);
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.MOVE_ARMOR) {
			speed = speedMoving * offsetFrozen;
			newPosition = Spline.MoveOnPath(pathEnemyInfo.miniPath, currentPos, ref pathEnemyInfo.step, ref targetRotation, speed, 100, easingType, pingpong:true);
			targetRotation.x = 0;
			targetRotation.z = 0;
			transformEnemy.rotation = Quaternion.Slerp(transformEnemy.rotation, targetRotation, Time.fixedDeltaTime * 10);
		}else if(enemyIA.state == EnemyIAController.ENEMY_STATE.CHANGE_MODEL) {
			speed = 0;
			newPosition = transformEnemy.position;
			Vector3 vecToTarget = characterObject.transform.position - currentPos;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, vecToTarget, Time.fixedDeltaTime * 5);
		}else if(enemyIA.state == EnemyIAController.ENEMY_STATE.INVOKE) {
			speed = 0;
			newPosition = transformEnemy.position;
			Vector3 vecToTarget = characterObject.transform.position - currentPos;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, vecToTarget, Time.fixedDeltaTime * 5);
		} else if(enemyIA.state == EnemyIAController.ENEMY_STATE.THROW_MAGIC) {
			speed = 0;
			newPosition = transformEnemy.position;
			Vector3 vecToTarget = characterObject.transform.position - currentPos;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, vecToTarget, Time.fixedDeltaTime * 5);
		}else if(enemyIA.state == EnemyIAController.ENEMY_STATE.FINISH_PATH) {
			speed = 0;
			newPosition = transformEnemy.position;
			Vector3 vecToTarget = characterObject.transform.position - currentPos;
			transformEnemy.forward = Vector3.Slerp(transformEnemy.forward, vecToTarget, Time.fixedDeltaTime * 5);
		}
		////////////////////////////////////////////////////////////////
		////////////////////////////////////////////////////////////////
		////APLICANDO POSICION
		////////////////////////////////////////////////////////////////
		transformEnemy.position = newPosition;
	}

	/// <summary>
	/// Acts only when the reached waypoint is the current finish waypoint and the enemy is not
	/// DEAD, DESTROY or FROZEN_DEAD; any other waypoint is ignored.
	/// </summary>
	public override void ChangeWP(WayPointLogic wpNew){
		if(wpNew.gameObject == pathEnemyInfo.wpFinish){
			if(enemyIA.state != EnemyIAController.ENEMY_STATE.DEAD && 
			   enemyIA.state != EnemyIAController.ENEMY_STATE.DESTROY &&
			   enemyIA.state != EnemyIAController.ENEMY_STATE.FROZEN_DEAD){
				// INVOKE and THROW_MAGIC exits first pass the waypoint's wave index or fireball
				// total to the boss controller. The casts require enemyIA to be a
				// FinalBossIAController and the waypoint a WayPointFBLogic, otherwise they throw
				// InvalidCastException.
				if(wpNew.exitState == EnemyIAController.ENEMY_STATE.INVOKE){
					((FinalBossIAController)enemyIA).SetNextWave(((WayPointFBLogic)wpNew).waveThrowIndex);
				}else if(wpNew.exitState == EnemyIAController.ENEMY_STATE.THROW_MAGIC){
					((FinalBossIAController)enemyIA).SetTotalFireBall(((WayPointFBLogic)wpNew).totalFireBalls);
				}
				// An IDDLE exit state leaves the current state as it is.
				if(wpNew.exitState != EnemyIAController.ENEMY_STATE.IDDLE){
					enemyIA.ChangeStateTo(wpNew.exitState);
				}
				// The PathLogic on pathRoot writes the next waypoint into pathEnemyInfo through
				// ref, using childs.
				pathRoot.GetComponent<PathLogic>().GetNewWP(ref pathEnemyInfo, childs);
			}
		}
	}

}
