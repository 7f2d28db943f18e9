/*
 * A state that, each time it is activated, passes its own id and the cross-fade time fixed at
 * construction to the callback it was given.
 */
using UnityEngine;
using hfsm;

public class AnimationEventState : State {

	private float crossFadeTime;

	public AnimationEventState( string id, System.Action<string, float> animationTick, float crossFadeTime ) : base( id ){
		this.crossFadeTime = crossFadeTime;
		this.AnimationTickEvent += animationTick;
	}
	
	// Event Callback --------
	private event System.Action<string, float> AnimationTickEvent = delegate { };
	public override void OnActivate() {
		AnimationTickEvent( Id, crossFadeTime );
	}
}
