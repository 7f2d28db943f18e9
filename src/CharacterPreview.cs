/*
 * Previews the character's bow and bracers, playing a weapon-swap animation around each change of
 * model piece. ChangeBow and ChangeBracer start a swap, or during one just queue the newest name;
 * Update replays the swap until the queued names match the shown ones. Each swap hands
 * ChangeElement to the model's AnimationEventController, and ChangeElement enables the matching
 * child under each parent. Init must run before Update.
 */
using UnityEngine;

public class CharacterPreview : MonoBehaviour {
	private Animation animationPreview;
	private GameObject model;
	private bool changing = false;

		public Transform parentBow;
		public Transform parentBracerDer;
		public Transform parentBracerIzq;
		private string currentNameBow;
		private string currentNameBracer;
		private string nextNameBow;
		private string nextNameBracer;
		public bool initEvent = false;

		void Awake(){
				useGUILayout=false;
	}

	public void Init () {
				
			model = transform.FindChild ("Model").gameObject;
				
			animationPreview = model.GetComponent<Animation> ();
			// The swap clip sits on a higher layer than idle, so it overrides idle while playing.
			animationPreview ["Iddle_Character_v06"].layer = 1;
			animationPreview ["Cambio_Arma_v02"].layer = 2;
			// The clip event at 0.4 s calls executeAction on the model's scripts; initEvent stops
			// it being added again.
			if(!initEvent){
			AnimationEvent evnt = new AnimationEvent();
			evnt.time=0.4f;
			evnt.functionName="executeAction";
			animationPreview["Cambio_Arma_v02"].clip.AddEvent(evnt);
			}
			animationPreview.CrossFade ("Iddle_Character_v06", 0.2f);
	}

	void Update () {				
					if (!animationPreview.IsPlaying ("Cambio_Arma_v02") && changing) {
								// Example: ChangeBow("A") swaps to A; ChangeBow("B") mid-swap
								// queues B; here B differs, so it becomes current and the swap
								// replays, and the next pass finds them equal and clears changing.
								if ((currentNameBow != nextNameBow) || (currentNameBracer != nextNameBracer)) {
										currentNameBow = nextNameBow;
										currentNameBracer = nextNameBracer;
										
										model.GetComponent<AnimationEventController>().setAction(()=>{
												ChangeElement();
										});
										animationPreview.CrossFade ("Cambio_Arma_v02", 0.2f);
								} else {
										changing = false;
								}
						}
	}
	
	public void ChangeElement () {					
			if (nextNameBow != currentNameBow) {
					currentNameBow = nextNameBow;
			}
			
			if (nextNameBracer != currentNameBracer) {
					currentNameBracer = nextNameBracer;
			}
			// Only the child named like the selection is enabled; with no match, all end hidden.
			foreach (Transform child in parentBow) {
					if (child.name == currentNameBow) {
							child.gameObject.SetActive(true);
					} else if (child.gameObject.activeSelf) {
							child.gameObject.SetActive(false);
					}
			}
			
			foreach (Transform child in parentBracerDer) {
					if (child.name == currentNameBracer) {
							child.gameObject.SetActive(true);
					} else if (child.gameObject.activeSelf) {
							child.gameObject.SetActive(false);
					}
			}
			
			foreach (Transform child in parentBracerIzq) {
					if (child.name == currentNameBracer) {
							child.gameObject.SetActive(true);
					} else if (child.gameObject.activeSelf) {
							child.gameObject.SetActive(false);
					}
			}
	}
	
	public void ChangeBow(string name){								
			// Setting current too keeps Update from replaying the swap for this same name.
			if (!changing && animationPreview != null && currentNameBow != name) {
					currentNameBow = name;
					nextNameBow = name;
					
					model.GetComponent<AnimationEventController>().setAction(()=>{
							ChangeElement();
					});
					animationPreview.CrossFade ("Cambio_Arma_v02", 0.2f);					
					changing = true;
			} else if (changing) {
					nextNameBow = name;
			}
	}
	
	public void ChangeBracer(string name){					
			if (!changing && animationPreview != null && currentNameBracer != name) {
					currentNameBracer = name;
					nextNameBracer = name;
					
					model.GetComponent<AnimationEventController>().setAction(()=>{
							ChangeElement();
					});					
					animationPreview.CrossFade ("Cambio_Arma_v02", 0.2f);					
				changing = true;
			} else if (changing) {
					nextNameBracer = name;
			}
	}
}
