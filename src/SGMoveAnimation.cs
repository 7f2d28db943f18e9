/*
 * Tweens a GUI element once from one position to another, optionally holding one axis fixed.
 * Endpoints come from the SetAnimation or PlayAnimation arguments, or from the serialized
 * GuiPositions while initValues is false. PlayAnimation then starts the base coroutine and
 * AnimationAction moves the element from the clamped progress. EndAnimation snaps the element onto
 * the end point before handing over to the base class.
 */
using UnityEngine;

public class SGMoveAnimation : SGAnimation {	
	private SGObject animObject;
	
	public Vector2 initPosition;
	public Vector2 endPosition;
	
	[SerializeField]
	public SGObject.GuiPositions initPositions;
	[SerializeField]
	public SGObject.GuiPositions endPositions;
	
	/// <summary>
	/// DeactivateValues clears this, so the next play rereads the serialized positions instead of
	/// the last vectors used.
	/// </summary>
	private bool initValues = false;
	
	public enum STATIC {
		X,
		Y,
		NONE
	};
	
	public SGMoveAnimation.STATIC frozenAxis = SGMoveAnimation.STATIC.NONE;
	
	//---------------------------------------------------------------
	public void SetAnimation(string name, float delayTime, float time, Vector2 initPosition, Vector2 endPosition, SGEquations.Ease ease) {
		animationName = name;
		this.delayTime = delayTime;
		totalTime = time;
		
		this.initPosition = initPosition;
		this.endPosition = endPosition;
		initValues = true;
		
		this.ease = ease;
	}
	//---------------------------------------------------------------
	public void PlayAnimation(float delayTime, float time, Vector2 initPosition, Vector2 endPosition, SGEquations.Ease ease) {
		this.delayTime = delayTime;
		this.totalTime = time;
		
		this.initPosition = initPosition;
		this.endPosition = endPosition;
		initValues = true;
		
		this.ease = ease;
		
		PlayAnimation();
	}
	//---------------------------------------------------------------
	public void DeactivateValues(){
		initValues = false;
	}
	//---------------------------------------------------------------
	public void InitValuesActivated(){
		initValues = true;
	}
	//---------------------------------------------------------------
	public override void PlayAnimation(){
		if(!initValues){
			initPosition = initPositions.position;
			endPosition = endPositions.position;
			
			initValues = true;
		}
		animObject = GetComponent<SGObject>();
				
		
		// This checks activeInHierarchy, so a disabled parent also stops the start.
		if(animObject.properties.initialized && gameObject.activeInHierarchy){
			StartCoroutine(PlayAnimation(totalTime));
		}
	}
	//---------------------------------------------------------------
	public override void AnimationAction(float perc) {
		// With init (10,20), end (110,20) and Y frozen, x comes from the curve and y stays at the
		// current guiPosition.y; both are truncated to int.
		perc = Mathf.Clamp01(perc);
		
		
		switch (frozenAxis) {
		case SGMoveAnimation.STATIC.X:
			animObject.SetPosition((int)animObject.guiPosition.x, (int)SGEquations.ChangeVector(perc, initPosition, endPosition - initPosition, 1, ease).y);
			break;
		case SGMoveAnimation.STATIC.Y:
			animObject.SetPosition((int)SGEquations.ChangeVector(perc, initPosition, endPosition - initPosition, 1, ease).x, (int)animObject.guiPosition.y);
			break;
		default:
			animObject.SetPosition(SGEquations.ChangeVector(perc, initPosition, endPosition - initPosition, 1, ease));
			break;
		}
		
		animObject.UpdateSGObject();
		animObject.UpdateChildrenHierarchy();
		
	}
	//---------------------------------------------------------------
	public override void PrepareAnimation(){
		if(!initValues){
			initPosition = initPositions.position;
			endPosition = endPositions.position;
			
			initValues = true;
		}
		
		// Shows the start pose at progress 0 without starting playback; unlike the looping tween
		// it does not reset the animation first.
		animObject = GetComponent<SGObject>();
		AnimationAction(0);
	}
	//---------------------------------------------------------------
	public override void EndAnimation (){
		// Writing endPosition directly puts the element exactly on target even if the last
		// progress step fell short of 1, and the frozen axis is still kept.
		switch (frozenAxis) {
		case SGMoveAnimation.STATIC.X:
			animObject.SetPosition((int)animObject.guiPosition.x, (int)endPosition.y);
			break;
		case SGMoveAnimation.STATIC.Y:
			animObject.SetPosition((int)endPosition.x, (int)animObject.guiPosition.y);
			break;
		default:
			animObject.SetPosition(endPosition);
			break;
		}
		
		animObject.UpdateSGObject();
		animObject.UpdateChildrenHierarchy();
		base.EndAnimation();
	}
}
