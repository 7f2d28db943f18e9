/*
 * Drives the fire tower's Model animations: turning clips while the catapult rotates, and a throw
 * clip whose event launches the fireball. PlayThrowAnimation hands TowerAttackFire.ThrowBall to
 * the AnimationEventController, and the clip event added at 0.22 seconds triggers it. When the
 * clip ends, the callback resets the attack. currentAnimation keeps a clip from being restarted
 * while it is already the current one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TowerAnimationFire : TowerAnimation {
	private Animation animationController;
	private AnimationEventController animationEventController;
	private TowerAttackFire towerAttack;
	private Transform modelTransform;

	private string currentAnimation = string.Empty;

	/// <summary>
	/// Shared by every instance, so an event that matches an entry here is not added to the clip
	/// again.
	/// </summary>
	protected static List<AnimationEnemyController.EventInfo> events = new List<AnimationEnemyController.EventInfo> ();

	void Awake() {
		useGUILayout = false;
	}
	// Use this for initialization
	void Start () {
		modelTransform = this.transform.FindChild ("Model");
		animationController = modelTransform.animation;
		animationEventController = modelTransform.GetComponent<AnimationEventController> ();
		towerAttack = GetComponent<TowerAttackFire> ();
		initEventAnimation ();
	}

	public void initEventAnimation() {
		if( animationEventController != null ) {
			AddAnimationEvent ("Attack_Tower_Fire", 0.22f);
		}
	}

	public bool PlayThrowAnimation() {
		// Returns false while the throw clip is current, so a second throw cannot start until the
		// end callback clears currentAnimation.
		if (!Utils.SafeCompare(currentAnimation, "Attack_Tower_Fire")) {
			// Rotation stays halted for the whole throw and restarts only in the end callback.
			towerAttack.StopRotate ();
			animationEventController.setAction (() => { towerAttack.ThrowBall (); });
			StartCoroutine (launchAnimation ("Attack_Tower_Fire", () => {
				Stop ();
                towerAttack.StartRotate();
                towerAttack.ResetFireBall();
                currentAnimation = string.Empty;
			}));
            return true;
		}
        return false;
	}

	public void PlayRotateLeft() {
		if (!Utils.SafeCompare(currentAnimation, "Right_Tower_Fire")) {
		    currentAnimation = "Right_Tower_Fire";
			animationController.CrossFade ( currentAnimation, 0.2f);
		}
	}

	public void PlayRotateRight() {
		if (!Utils.SafeCompare(currentAnimation, "Left_Tower_Fire")) {
			currentAnimation = "Left_Tower_Fire";
			animationController.CrossFade ( currentAnimation, 0.2f);
		}
	}

	public void Stop() {
		currentAnimation = string.Empty;
		animationController.Stop ();
	}

	protected IEnumerator launchAnimation(string anim, System.Action actionEvent) {
		animationController.CrossFade (anim, 0.2f);
		currentAnimation = anim;
		// Yields before the first check so the cross-fade has begun; the loop ends once no clip on
		// the controller is playing.
		do {
			yield return null;
		} while( animationController.isPlaying);
		actionEvent ();
	}

	protected void AddAnimationEvent( string name, float time ) {
		AnimationEvent animationEvent = new AnimationEvent();
		AnimationEnemyController.EventInfo info = new AnimationEnemyController.EventInfo ();
		info.nameAnimation = name;
		info.time = time;
		animationEvent.time = info.time;
		animationEvent.functionName = "executeAction";
		bool exist = false;
		foreach (AnimationEnemyController.EventInfo o in events) {
			if( info.IsSame(o ) ) {
				exist = true;
			}
		}
		if (!exist) {
			animationController [info.nameAnimation].clip.AddEvent (animationEvent);
			events.Add (info);
		}
	}
}
