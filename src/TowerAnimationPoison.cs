/*
 * Plays the poison tower's idle and throw clips and wires the throw clip's event to the attack.
 * Start fills animations from the Model's Animation states, so index 0 is taken as idle and index
 * 1 as throw, and then adds the serialized events to their clips. A throw hands SpitAction to the
 * AnimationEventController. When the clip finishes, it ends the attack and returns to idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TowerAnimationPoison : TowerAnimation {
	[SerializeField]
	public List<AnimationEnemyController.EventInfo> eventsToAdd;
	public List<string> animations = new List<string>(2);
	private Animation animationController;
	private AnimationEventController animationEventController;
	private TowerAttackPoison towerAttack;
	private Transform modelTransform;
    public int throwAnimationIndex;

	public string currentAnimationName = string.Empty;
	/// <summary>
	/// Shared by all instances; an event is added to a clip only when no entry here IsSame as the
	/// new one.
	/// </summary>
	public static List<AnimationEnemyController.EventInfo> events = new List<AnimationEnemyController.EventInfo> ();

	public void initEventAnimation (){
		foreach (AnimationEnemyController.EventInfo o in eventsToAdd) {
			AddAnimationEvent (o.nameAnimation, o.time);
		}
	}

	public void PlayIdleAnimation() {
		if (currentAnimationName != animations [0]) {
			currentAnimationName = animations [0];
			animationController.CrossFade (currentAnimationName, 0.2f);
		}
	}

	public void PlayThrowAnimation() {
		// Ignored while the throw clip is current, so only one throw runs at a time.
		if (currentAnimationName != animations [1]) {
			currentAnimationName = animations [1];
			animationEventController.setAction (SpitAction);
			StartCoroutine (LaunchAnimation (currentAnimationName, 0.2f, EndSpitAnimationAction));
		}
	}

	public void Stop() {
		currentAnimationName = string.Empty;
		animationController.Stop ();
	}

	protected void AddAnimationEvent( string name, float time ) {
		if( animationEventController != null ) {
			AnimationEnemyController.EventInfo info = new AnimationEnemyController.EventInfo ();
			info.nameAnimation = name;
			info.time = time;
			// The object name goes into the entry as additional info.
			info.hasAdditionalInfo = true;
			info.additionalInfo = gameObject.name;
			if( !events.Exists(eventInfoInList => eventInfoInList.IsSame(info)))
			{
				var animEvent = new AnimationEvent();
				animEvent.time = info.time;
				animEvent.functionName = "executeAction";
				animationController[name].clip.AddEvent(animEvent);
				events.Add (info);
			}
		}
	}

	protected IEnumerator LaunchAnimation(string animationName, float crossFadeTime, System.Action endAnimationAction) {
		animationController.CrossFade (animationName, crossFadeTime);
		currentAnimationName = animationName;
		// Yields once before checking so the cross-fade has started; ends when nothing on the
		// controller is playing.
		do {
			yield return null;
		} while( animationController.isPlaying);
		endAnimationAction();
	}

	private void SpitAction() {
		towerAttack.ThrowBullet ();
	}

	private void EndSpitAnimationAction() {
		currentAnimationName = string.Empty;
		// Clears TowerAttackPoison's attacking flag so it can start another throw.
		towerAttack.EndAttack ();
		PlayIdleAnimation ();
	}

	void Awake() {
		useGUILayout = false;
	}

	void Start () {
		modelTransform = this.transform.FindChild ("Model");
		animationController = modelTransform.animation;
		animationEventController = modelTransform.GetComponent<AnimationEventController>();
		towerAttack = GetComponent<TowerAttackPoison> ();
		foreach (AnimationState o in animationController) {
			animations.Add (o.name);
            // Every state goes on layer 1 before the events are added.
            animationController[o.name].layer = 1;
        }
		initEventAnimation ();
	}
}
