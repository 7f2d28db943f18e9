/*
 * Shows a detail panel for one item. It fills in the localized name and description from the
 * item's ObjectGuiInfo, wires a back button to the caller's callback, and builds a freshly
 * instantiated 3D preview box holding the item's model. The box is created inactive.
 * Set3DObjectActive switches it later and does nothing before the first ShowItemPanel.
 */
using UnityEngine;

public class BookItemPanel : SGButton{
	public GameObject bookElement3DBoxIpadPreviewPrefab;
	public GameObject bookElement3DBoxPreviewPrefab;
	public SGImage backgroundImage;
	public SGLabel bookElementName;
	public SGLabel bookElementDescriptionContent;
	public SGButton backButton;
	public bool iPadPreview;

	[System.NonSerialized]
	public GameObject bookElement3DBox;
	[System.NonSerialized]
	public GameObject bookElementModel;
	
	private void Awake()
	{
		useGUILayout = false;
	}

	public void ShowItemPanel (GameObject item, System.Action endAction, bool doTransition)
	{
		properties.canShow = true;
		Show ();
		ObjectGuiInfo info = item.GetComponent<ObjectGuiInfo> ();
		bookElementName.SetText (Lang.getText (info.objectName));
		bookElementDescriptionContent.SetText (Lang.getText (info.objectDescription));

		backButton.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
			SoundPool.PlaySound("GUI_BackDarkBook",SoundPool.SoundType.GUI);
			endAction();
		};
		// Only one preview box exists at a time. The previous one is destroyed before a new one is
		// made from the iPad or standard prefab.
		if (bookElement3DBox != null) {
			GameObject.Destroy (bookElement3DBox);
		}
		if(iPadPreview){
			bookElement3DBox = (GameObject)GameObject.Instantiate(bookElement3DBoxIpadPreviewPrefab);
		}else{
			bookElement3DBox = (GameObject)GameObject.Instantiate(bookElement3DBoxPreviewPrefab);
		}
		bookElementModel = bookElement3DBox.GetComponent<VisorElement3D> ().GetModel(item);
		// When GetModel gives null, the box is still kept, just without a model.
		if (bookElementModel != null) {
			bookElementModel.AddComponent<MoveObject> ();
			bookElementModel.transform.parent = bookElement3DBox.transform;
			// Half a turn, so the model faces the camera.
			bookElementModel.transform.Rotate (Vector3.up, 180f);
		}
		// The box starts inactive, and Set3DObjectActive is what turns it on.
		bookElement3DBox.SetActive (false);
		// With doTransition, the background material is refreshed and the showM animation plays.
		// Otherwise the background is centred and both widgets are refreshed in place.
		if (doTransition) {
			backgroundImage.UpdateImageMaterial(Device.IsIPad);
			SGAnimation.GetAnimation (gameObject, "showM").PrepareAnimation ();
			SGAnimation.GetAnimation (gameObject, "showM").PlayAnimation ();
		} else { 
			backgroundImage.properties.centerX = backgroundImage.properties.centerY = true;
			backgroundImage.UpdateSGObject();
			backButton.UpdateSGObject();
		}

		
	}

	public void Set3DObjectActive(bool activeCamera){
		if (bookElement3DBox!=null) {
			bookElement3DBox.SetActive(activeCamera);
		}
	}
}
