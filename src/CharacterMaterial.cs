/*
 * Tints this object's material with the character, bow or bracer colour from the StageInfo
 * object's LoadShadersMaterial, picked by typeColor when the object starts.
 */
using UnityEngine;

public class CharacterMaterial : MonoBehaviour {

	public enum TYPE_COLOR {CHARACTER, BOW, BRACER};
	public TYPE_COLOR typeColor;
	Material localMaterial;
	// Use this for initialization
	void Awake () {
		useGUILayout = false;
	}
	
	void Start () {
		// sharedMaterial is changed in place, so every renderer using that material takes the same
		// tint.
		localMaterial = GetComponent<Renderer>().sharedMaterial;
		LoadShadersMaterial stageInfo = GameObject.Find("StageInfo").GetComponent<LoadShadersMaterial>();
		if(stageInfo != null){
			if(this.typeColor.Equals(TYPE_COLOR.CHARACTER)){
				localMaterial.color = stageInfo.characterColor;
			}else if(this.typeColor.Equals(TYPE_COLOR.BOW)){
				localMaterial.color = stageInfo.bowColor;
			}else if(this.typeColor.Equals(TYPE_COLOR.BRACER)){
				localMaterial.color = stageInfo.bracerColor;
			}
		}
	}
}
