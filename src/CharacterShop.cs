/*
 * Drives the shop character's show-and-hide animations for one item at a time: bracers, a bow, a
 * damage or health potion, or a large arrow. Each Show call enables the default or named bracer,
 * enables the chosen item's matching child and hides the other items, then plays a draw clip
 * followed by idle clips; each Hide call plays a put-away clip and disables the item when it ends.
 * launchAnimation runs every clip as a coroutine, and the shared breakAnimaiton flag lets a Hide
 * issued during a draw stop the idle from following.
 */
using UnityEngine;
using System;
using System.Collections;

public class CharacterShop : MonoBehaviour {
	private Animation animationShop;
	private GameObject model;
	public Transform parentBow;
	public Transform parentBracerDer;
	public Transform parentBracerIzq;
	public Transform parentDamagePotion;
	public Transform parentHealthPotion;
	public Transform parentArrowLarge;
	/// <summary>
	/// Callback of the most recently launched clip; launchAnimation reads it only after its wait,
	/// so a clip launched later replaces an earlier one's callback.
	/// </summary>
	private Action action;
	/// <summary>
	/// Set by every Hide and cleared by every Activate call; a draw callback that finds it set
	/// clears it and skips the idle clip.
	/// </summary>
	private bool breakAnimaiton;

	private string defaultBracer = "SoftLeatherBracer";

	void Awake(){
		useGUILayout=false;
	}

			private void Start () {				
				model = transform.FindChild ("Model").gameObject;
				
				animationShop = model.GetComponent<Animation> ();
					// The bow and both potions start hidden; the bracer and arrow parents keep
					// their scene state.
					parentBow.gameObject.SetActive (false);
					parentDamagePotion.gameObject.SetActive (false);
					parentHealthPotion.gameObject.SetActive (false);
			}
			
			public void ShowBracer(string name){
					ActivateBracer (name);
					StartCoroutine(launchAnimation ("Brazalete_Sacar_v01", () =>{
							if (breakAnimaiton) {
									breakAnimaiton = false;
							} else {
								StartCoroutine(launchAnimation ("Brazalete_iddle_v01", null));
							}
					}));
			}
			
			public void HideBracer(){
					breakAnimaiton = true;
					// The bracers vanish at once here, and DesactiveBracer runs again when the
					// hide clip ends.
					DesactiveBracer ();
					StartCoroutine( launchAnimation ("Brazalete_Ocultar_v01", DesactiveBracer));
			}
			
			private void ActivateBracer(string name){
					breakAnimaiton = false;
					parentBracerDer.gameObject.SetActive (true);
					parentBracerIzq.gameObject.SetActive (true);
					
					// Both arm parents match against the same name, so the left and right bracer
					// always agree.
					foreach (Transform child in parentBracerDer.transform) {
							if (child.name.SafeCompare(name)) {
									child.gameObject.SetActive(true);
							} else {
									child.gameObject.SetActive(false);
							}
					}		
					
					foreach (Transform child in parentBracerIzq.transform) {
							if (child.name.SafeCompare(name)) {
									child.gameObject.SetActive(true);
							} else {
									child.gameObject.SetActive(false);
							}
					}				
					
					// Every other Show method calls this first with defaultBracer, so a bracer
					// stays on the arm beside the bow, potion or arrow that its own Activate step
					// then enables.
					parentBow.gameObject.SetActive (false);
					parentDamagePotion.gameObject.SetActive (false);
					parentHealthPotion.gameObject.SetActive (false);
					parentArrowLarge.gameObject.SetActive(false);
			}
						
				private void DesactiveBracer(){								
						parentBracerDer.gameObject.SetActive (false);
						parentBracerIzq.gameObject.SetActive (false);
				}
			
			public void ShowBow(string name){
					ActivateBracer(defaultBracer);
					ActivateBow (name);
					StartCoroutine(launchAnimation ("Arco_Sacar_v02", () =>{
							if (breakAnimaiton) {
									breakAnimaiton = false;
							} else {
								StartCoroutine(launchAnimation ("Arco_Iddle_v02", null));
							}
					}));
			}
			
			public void HideBow(){
					breakAnimaiton = true;
					// Unlike HideBracer, the bow stays visible until the put-away clip ends.
					StartCoroutine(launchAnimation ("Arco_Ocultar_v02", DesactiveBow));
			}
			
			private void ActivateBow(string name){
					breakAnimaiton = false;
					parentBow.gameObject.SetActive (true);
					
					foreach (Transform child in parentBow.transform) {
							if (child.name.SafeCompare(name)) {
									child.gameObject.SetActive(true);
							} else {
									child.gameObject.SetActive(false);
							}
					}										
					
				parentDamagePotion.gameObject.SetActive (false);
					parentHealthPotion.gameObject.SetActive (false);
					parentArrowLarge.gameObject.SetActive(false);
			}
			
			private void DesactiveBow(){								
						parentBow.gameObject.SetActive (false);
			}
			
			public void ShowDamagePotion(string name){
					ActivateBracer(defaultBracer);
					ActivateDamagePotion (name);
				
					StartCoroutine(launchAnimation ("Pocima_Ataque_Sacar", () =>{							
							if (breakAnimaiton) {
									breakAnimaiton = false;
							} else {
								StartCoroutine(launchAnimation ("Pocima_Ataque_iddle", null));
							}
					}));
			}
			
			public void HideDamagePotion(){
					breakAnimaiton = true;
					DesactiveDamagePotion ();
					StartCoroutine( launchAnimation ("Pocima_Ataque_Ocultar", DesactiveDamagePotion));
			}
			
			private void ActivateDamagePotion(string name){
					breakAnimaiton = false;
					parentDamagePotion.gameObject.SetActive (true);
					
					foreach (Transform child in parentDamagePotion.transform) {
							if (child.name.SafeCompare(name)) {									
									child.gameObject.SetActive(true);
							} else {
									child.gameObject.SetActive(false);
							}
					}
					
					parentBow.gameObject.SetActive (false);
					parentHealthPotion.gameObject.SetActive (false);
					parentArrowLarge.gameObject.SetActive(false);
			}
			
			private void DesactiveDamagePotion(){
					parentDamagePotion.gameObject.SetActive (false);
			}
			
			/// <summary>
			/// The health potion has one model, so the whole parent is shown without matching a
			/// child name.
			/// </summary>
			public void ShowHealthPotion(){
					ActivateBracer(defaultBracer);
					ActivateHealthPotion ();
					
					StartCoroutine(launchAnimation ("Pocima_Vida_Sacar_V01", () =>{
							if (breakAnimaiton) {
									breakAnimaiton = false;
							} else {
								StartCoroutine(launchAnimation ("Pocima_Vida_Iddle_V01", null));
							}
					}));
			}
			
			public void HideHealthPotion(){
					breakAnimaiton = true;
					StartCoroutine( launchAnimation ("Pocima_Vida_Ocultar_V01", DesactiveHealthPotion));
			}
			
			private void ActivateHealthPotion(){
					breakAnimaiton = false;
					parentHealthPotion.gameObject.SetActive (true);
					
					
					parentBow.gameObject.SetActive (false);
					parentDamagePotion.gameObject.SetActive (false);
					parentArrowLarge.gameObject.SetActive(false);
			}
			
			private void DesactiveHealthPotion(){
					parentHealthPotion.gameObject.SetActive (false);
			}
			
			public void ShowArrow(string name){	
					ActivateBracer (defaultBracer);
					ActivateArrow(name);
				
					// Example: without a Hide, the draw clip ends, the first arrow idle plays,
					// then the second idle plays once; a Hide during either earlier clip sets the
					// flag so the chain stops there.
					StartCoroutine(launchAnimation ("Tienda_Sacar_Flecha_05", () =>{	
							if (breakAnimaiton) {
									breakAnimaiton = false;
							} else {
							StartCoroutine(launchAnimation ("Tienda_Flecha_Iddle01_V03", () =>{	
									if (breakAnimaiton) {
											breakAnimaiton = false;
									} else {
									StartCoroutine(launchAnimation ("Tienda_Flecha_Iddle02_V02", null));
									}
							}));
							}
					}));
			}
			
			public void HideArrow(){
					breakAnimaiton = true;
					StartCoroutine(launchAnimation ("Tienda_Guardar_Flecha_02", DesactiveArrow));
			}
			
			private void ActivateArrow(string name){
					breakAnimaiton = false;
					parentArrowLarge.gameObject.SetActive (true);
					
					foreach (Transform child in parentArrowLarge.transform) {
							if (child.name.SafeCompare(name)) {									
									child.gameObject.SetActive(true);
							} else {
									child.gameObject.SetActive(false);
							}
					}		
					
					parentBow.gameObject.SetActive (false);
					parentDamagePotion.gameObject.SetActive (false);
					parentHealthPotion.gameObject.SetActive (false);
			}
			
			private void DesactiveArrow(){
				// Nulling the shared callback means another clip coroutine still waiting finds no
				// callback when it ends.
				action=null;
					parentArrowLarge.gameObject.SetActive (false);
			}
			
			private IEnumerator launchAnimation (string anim, Action a){
					animationShop.CrossFade (anim, 0.01f);
				action=a;
					// The do-while waits at least one frame before testing isPlaying, and
					// isPlaying covers every clip on this Animation, so the wait lasts until all
					// of them stop.
					do			
						yield return null; while (animationShop.isPlaying);
					
				if(action!=null)
						action();
			}
}
