/*
 * Turns a GUI element from initRotation to endRotation over a timed animation. PlayAnimation starts
 * the base coroutine only once the SGObject on this GameObject is initialized. EndAnimation applies
 * endRotation and refreshes the element and its direct children before running the base end logic.
 */
using UnityEngine;

public class SGRotateAnimation : SGAnimation {	
	private SGObject animObject;
	
	public float initRotation;
	public float endRotation;
	
	public enum DIRECTION {
		CLOCKWISE,
		ANTICLOCKWISE
	}
	
	public DIRECTION rotationDirection = DIRECTION.CLOCKWISE;
	
	//---------------------------------------------------------------
	public void SetAnimation(string name, float delayTime, float time, float initRotation, float endRotation, SGEquations.Ease ease) {
		animationName = name;
		this.delayTime = delayTime;
		totalTime = time;
		
		this.initRotation = initRotation;
		this.endRotation = endRotation;
		
		this.ease = ease;
	}
	//---------------------------------------------------------------
	public void PlayAnimation(float delayTime, float time, float initRotation, float endRotation, SGEquations.Ease ease) {
		this.delayTime = delayTime;
		this.totalTime = time;
		
		this.initRotation = initRotation;
		this.endRotation = endRotation;
		
		this.ease = ease;
		
		PlayAnimation();
	}
	//---------------------------------------------------------------
	public override void PlayAnimation(){
		
		animObject = GetComponent<SGObject>();
		
		if(!animObject.properties.initialized) return;
		
		StartCoroutine(PlayAnimation(totalTime));
	}
	//---------------------------------------------------------------
	public override void AnimationAction(float t) {
		animObject.SetRotation(SGEquations.ChangeFloat(t, initRotation, endRotation - initRotation, 1f, ease));
		animObject.UpdateSGObject();
		animObject.UpdateChildrenHierarchy();
	}
	//---------------------------------------------------------------
	public override void PrepareAnimation(){
		// The SGObject is fetched first because AnimationAction dereferences it.
		animObject = GetComponent<SGObject>();
		AnimationAction(0);
	}
	//---------------------------------------------------------------
	public override void EndAnimation (){
		animObject.SetRotation(endRotation);
		animObject.UpdateSGObject();
		animObject.UpdateChildren();
		base.EndAnimation();
	}
}
