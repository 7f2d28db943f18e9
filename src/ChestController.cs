/*
 * Plays the chest model's lower, open and raise animations with matching sounds and effects, and
 * tells the assigned prizes panel when each one finishes. Each action starts its clip, then a
 * coroutine polls until the clip stops and runs the matching notification.
 */
using System;
using System.Collections;
using UnityEngine;

public class ChestController : MonoBehaviour {
	public GamePrizesPanel guiBasic;
	public EjectParts ejectParts;
	public LightAnimation lightAnimation;
	
	private Animation animationChest;
	private SoundController soundController;
	
	public ChestController() {
	}
	
	private void Awake() { 
		useGUILayout = false;
	}
		
	private void Start() {
		// The chest methods rely on these lookups, so they must not be called before Start has
		// run.
		animationChest = transform.FindChild("Model").GetComponent<Animation>();
		soundController = GetComponent<SoundController>();
	}
	
	public void DownChest() {
		soundController.Play(0, 0);
		animationChest.Play("down_chest");
		if (lightAnimation != null) {
			lightAnimation.Reset();
		}
		StartCoroutine(WaitForAnimation("down_chest", delegate() {NotifyChestDown();}));
	}
	
	public void UpChest() {
		animationChest.Play("up_chest");
		// After rising, the model object is deactivated before the panel is told.
		StartCoroutine(WaitForAnimation("up_chest", delegate() {animationChest.gameObject.SetActive(false); NotifyChestUp();}));
	}
	
	public void OpenChest() {
		soundController.Play(0, 1);
		animationChest.Play("open_chest");
		if (lightAnimation != null) {
			lightAnimation.Play();
		}
		if (ejectParts != null) {
			ejectParts.EjectBroken(true);
		}
		StartCoroutine(WaitForAnimation("open_chest", delegate() {NotifyChestOpen();}));
	}
	
	private IEnumerator WaitForAnimation(string s, Action animationAction) {
		// Waits at least one frame before checking, then keeps waiting while the named clip is
		// still playing; the callback runs once afterwards.
		do {
			yield return null;
		} while (animationChest.IsPlaying(s));
		if (animationAction != null) {
			animationAction();
		}
	}
	
	public void setBasicGui(GamePrizesPanel panel) {
		guiBasic = panel;
	}
	
	private void NotifyChestDown() {
		if (guiBasic != null) {
			guiBasic.NotifyShowChest();
		}
	}
	
	private void NotifyChestUp() {
		if (guiBasic != null) {
			guiBasic.NotifyHideChest();
		}
	}
	
	private void NotifyChestOpen() {
		if (guiBasic != null) {
			guiBasic.NotifyOpenChest();
		}
	}
}
