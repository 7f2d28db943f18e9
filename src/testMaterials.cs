using UnityEngine;
using System.Collections;

public class testMaterials : MonoBehaviour {

	//used to store the original materials
	Hashtable materials;
	bool atlasMode=true;
	SGController controller;
	public Material atlas;

	// Use this for initialization
	void Start () {		
		materials = new Hashtable ();
		controller = (SGController)FindObjectOfType (typeof(SGController));
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Each left click in GUI mode toggles between atlas and original materials.
		if(controller.usingGUI && Input.GetMouseButtonUp(0)){
			//reset original materials
			if(!atlasMode)
			{
				atlasMode=true;
				// Only renderers that still exist get their material back.
				foreach(GameObject go in materials.Keys)
				{
					if(go.renderer!=null)
					{
						go.renderer.sharedMaterial=(Material)materials[go];
					}
				}
			}
			else
			{
				atlasMode=false;
				// Cleared before refilling, since Hashtable.Add throws on a key that is already
				// present.
				materials.Clear();
				//set atlas material
				SGImage[] images=GetComponentsInChildren<SGImage>(true);
				foreach(SGImage image in images)
				{
					if(image.gameObject.renderer!=null)
					{
						materials.Add(image.gameObject,image.renderer.sharedMaterial);
						image.renderer.sharedMaterial=atlas;
					}
				}
			}
		}
	}
}
