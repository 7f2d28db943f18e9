/*
 * Tweens a GUI element back and forth between two positions without end. SetAnimation stores one
 * leg and puts ReverseAnimation in endAnimationAction. Calling ReverseAnimation swaps the
 * endpoints and the two ease curves, then plays again. Each play resolves the endpoints, fetches
 * the SGObject on the same GameObject and starts the base coroutine. AnimationAction places the
 * element from the clamped progress and refreshes it and its children.
 */
using UnityEngine;

public class SGLoopMoveAnimation : SGAnimation {	
	private SGObject animObject;
	
	public Vector2 initPosition;
	public Vector2 endPosition;
	
	
	[SerializeField]
	public SGObject.GuiPositions initPositions;
	[SerializeField]
	public SGObject.GuiPositions endPositions;
	
	public SGEquations.Ease easeOut;
	
	/// <summary>
	/// While false, the next PlayAnimation or PrepareAnimation copies both endpoints from the
	/// serialized GuiPositions; once true, the stored vectors are kept.
	/// </summary>
	private bool initValues = false;
	
	public enum STATIC {
		X,
		Y,
		NONE
	};
	
	/// <summary>
	/// The axis held at the element's current position while the other axis is tweened.
	/// </summary>
	public SGLoopMoveAnimation.STATIC frozenAxis = SGLoopMoveAnimation.STATIC.NONE;
	
	private void Awake (){
		lockOnPlay = false;
	}
	
	//---------------------------------------------------------------
	public void InitValuesActivated(){
		initValues = true;
	}
	//---------------------------------------------------------------
	public void SetAnimation(string name, float delayTime, float time, Vector2 initPosition, Vector2 endPosition) {
		ResetAnimation();
		
		animationName = name;
		this.delayTime = delayTime;
		this.totalTime = time;
		
		this.initPosition = initPosition;
		this.endPosition = endPosition;
		
		InitValuesActivated();
		
		endAnimationAction = ReverseAnimation;
	}
	
	//---------------------------------------------------------------
	public void PlayAnimation(float delayTime, float time, Vector2 initPosition, Vector2 endPosition) {
		this.delayTime = delayTime;
		this.totalTime = time;
		
		this.initPosition = initPosition;
		this.endPosition = endPosition;
		InitValuesActivated();
		
		PlayAnimation();
	}
	//---------------------------------------------------------------
	private void ReverseAnimation(){
		// Only the first leg waits; every reversed leg starts at once.
		delayTime = 0;
		
		SetAnimation(animationName, delayTime, totalTime, endPosition, initPosition);
		
		// Swapping makes the legs alternate between ease and easeOut.
		Utils.Swap<SGEquations.Ease>(ref ease, ref easeOut);
		PlayAnimation();
	}
	//---------------------------------------------------------------
	public override void PlayAnimation(){
		if(!initValues){
			initPosition = initPositions.position;
			endPosition = endPositions.position;
			
			initValues = true;
		}
		animObject = GetComponent<SGObject>();
		
		
		// No coroutine starts unless the SGObject is initialized and this GameObject itself is
		// active.
		if(animObject.properties.initialized && gameObject.activeSelf){
			isPlaying = false;
			StartCoroutine(PlayAnimation(totalTime));
		}
		
	}
	//---------------------------------------------------------------
	public override void AnimationAction(float perc) {
		// With init (0,0), end (100,50) and X frozen, x stays at the current guiPosition.x and y
		// follows the curve, truncated by the int cast (37.9 becomes 37).
		perc = Mathf.Clamp01(perc);
		
		
		switch (frozenAxis) {
		case SGLoopMoveAnimation.STATIC.X:
			animObject.SetPosition((int)animObject.guiPosition.x, (int)SGEquations.ChangeVector(perc, initPosition, endPosition - initPosition, 1, ease).y);
			break;
		case SGLoopMoveAnimation.STATIC.Y:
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
		
		// Resets, then puts the element on the start point at progress 0 before anything plays.
		ResetAnimation();
		
		animObject = GetComponent<SGObject>();
		AnimationAction(0);
	}
	//---------------------------------------------------------------
	public override void EndAnimation (){
		base.EndAnimation();
	}
}
