/*
 * Drives the price sign of a shop item model. Awake clones the sign prefab under the ItemSignsPos
 * child, then collects and hides the sign's children. The locked, unlocked and sold calls each
 * show one of the first three children and swap the model's material. Assigning GameItemPrefab
 * reads the price from the game item and writes it to the sign's text.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopItemPrefabElements : MonoBehaviour {
	
	public GameObject GameItemPrefab {
		get {return gameItemPrefab;}
		set{
			gameItemPrefab = value;
			
			// The setter needs Awake to have found textMesh before it can write the price.
			if(gameItemPrefab.GetComponent<Potion>() != null) {
				prize = gameItemPrefab.GetComponent<Potion>().getPrice();
			} else {
				prize = gameItemPrefab.GetComponent<Item>().getPrice();
			}
			
			textMesh.text = prize.ToString();
		}
	}
	
	public GameObject GetOriginalPrefab() {
		return gameItemPrefab;	
	}

	public void SetUnlocked() {		
		this.SetMaterial(unlockedMat);
		
		// Child 0 is shown when locked, child 1 (which holds PriceText) when unlocked, and child 2
		// when sold, so the sign prefab needs at least three children.
		childTrans[0].gameObject.SetActive(false);
		childTrans[1].gameObject.SetActive(true);
		childTrans[2].gameObject.SetActive(false);
	}
	
	public void SetLocked() {
		this.SetMaterial(lockedMat);
		
		childTrans[0].gameObject.SetActive(true);
		childTrans[1].gameObject.SetActive(false);
		childTrans[2].gameObject.SetActive(false);
	}
	
	public void SetSold() {
		this.SetMaterial(unlockedMat);
		
		childTrans[0].gameObject.SetActive(false);
		childTrans[1].gameObject.SetActive(false);
		childTrans[2].gameObject.SetActive(true);
	}
	
	public int prize;
		
	public GameObject priceSignPrefab;		// Sign base
	
	public List<Renderer> renderers;		// All renderers items in model 
	public List<Collider> colliders;		// All colliders items in model
		
	public Material unlockedMat;		// Material when model is unlocked
	public Material lockedMat;			// Material when model is locked
	
	public string lockedMessageKey = "SHOP_ITEM_LOCKED_MESSAGE_DEFAULT";
	public string lockedMessage    = string.Empty;
	
	private GameObject priceSignInstantiated;
	private Transform[] childTrans;
	private GameObject gameItemPrefab;
	private TextMesh textMesh;
	private Transform priceSignTransform;
	private Transform itemSignPosTransform;
		
	void Awake () {
		useGUILayout				= false;
		
		itemSignPosTransform		= transform.FindChild("ItemSignsPos");		
		GameObject priceSign 		= Instantiate(priceSignPrefab) as GameObject;
		priceSignTransform 			= priceSign.transform;		
		priceSignTransform.parent	= itemSignPosTransform;
		priceSignTransform.localPosition = Vector3.zero;
		priceSignTransform.localRotation = Quaternion.identity;
							
		// Colliders stay off until SetCollidersEnabled(true) is called.
		this.SetCollidersEnabled(false);
						
		int i = 0;
		childTrans 					= new Transform[priceSignTransform.childCount];
		
		foreach(Transform child in priceSignTransform) {
			childTrans[i++]			= child;
			child.gameObject.SetActive(false);
		}
		
		textMesh					= childTrans[1].FindChild("PriceText").GetComponent<TextMesh>();
				
		priceSign							= null;
	}
	
	void Start() {
		// This is resolved in Start, after Awake, so the lockedMessageKey set on the prefab
		// decides the localized text.
		lockedMessage = Lang.getText(lockedMessageKey);
	}

	public void SetCollidersEnabled(bool enable) {
		foreach(Collider collider in colliders) {
			collider.enabled = enable;	
		}
	}
	
	private void SetColor(Color color) {
		foreach(Renderer renderer in renderers) {
			renderer.renderer.material.color = color;
		}
	}
	
	private void SetMaterial(Material material) {
		foreach(Renderer renderer in renderers) {
			// A null material leaves the current materials in place.
			if(material != null) {
				renderer.renderer.material = material;
			}
		}	
	}
}
