/*
 * Shows or hides the narrator by toggling its skinned mesh renderers. Showing also restarts the
 * idle animation on the sibling AnimationNarratorController.
 */
using UnityEngine;
	
	public class ShopNarratorController : MonoBehaviour {
		
		public SkinnedMeshRenderer[] meshRenderers;
	
		void Awake(){
			useGUILayout = false;
		}
		
		public void Init() {
			this.Show();
		}
		
		public void End() {
		}
		
		public void Show() {
			for(int i = 0; i < meshRenderers.Length; i++) {
				meshRenderers[i].enabled		= true;	
			}
			
			this.GetComponent<AnimationNarratorController>().PlayIddleInit();			
		}
		
		public void Hide() {
			for(int i = 0; i < meshRenderers.Length; i++) {
				meshRenderers[i].enabled		= false;	
			}
		}
	}
