/*
 * Caches materials so each combination of texture, color and blend mode is created once. The key
 * joins the texture's instance ID with either DefaultColor or the four color components, then
 * Transparent, Opaque or Font. RemoveMaterial only drops the table entry. ClearMaterials destroys
 * every cached material and empties the table.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SGMaterials {
	
	private static readonly string opaqueShader = "Sprite/Simple Texture (Unlit)";
	private static readonly string transparentShader = "Sprite/Vertex Colored";
	private static readonly string fontShader = "Sprite/Vertex Colored, Font";
	
	private static Dictionary<string, Material> materialsTable = new Dictionary<string, Material>();
	
	public static Material GetMaterial(Texture2D texture, bool transparent){
		// Example key: a transparent request for a texture with instance ID 42 gives
		// 42DefaultColorTransparent; that material has only _MainTex set.
		if(materialsTable.ContainsKey(texture.GetInstanceID() + "DefaultColor" + (transparent?"Transparent":"Opaque"))){
			return materialsTable[texture.GetInstanceID() + "DefaultColor" + (transparent?"Transparent":"Opaque")];
		}
		Material material = new Material(Shader.Find(transparent?transparentShader:opaqueShader));
		material.SetTexture("_MainTex", texture);
		materialsTable.Add(texture.GetInstanceID() + "DefaultColor" + (transparent?"Transparent":"Opaque"), material);
		
		return material;
	}
	
	public static Material GetMaterial(Texture2D texture, Color color, bool transparent){
		// Colors are keyed component by component, so an opaque request with color (1, 0, 0, 1) on
		// texture 42 gives 42_1_0_0_1Opaque.
		if(materialsTable.ContainsKey(texture.GetInstanceID() + "_" + color[0] + "_" + color[1] + "_" + color[2] + "_" + color[3] + (transparent?"Transparent":"Opaque"))){
			return materialsTable[texture.GetInstanceID() + "_" + color[0] + "_" + color[1] + "_" + color[2] + "_" + color[3] + (transparent?"Transparent":"Opaque")];
		}
		Material material = new Material(Shader.Find(transparent?transparentShader:opaqueShader));
		material.SetTexture("_MainTex", texture);
		material.SetColor("_Color", color);
		
		materialsTable.Add(texture.GetInstanceID() + "_" + color[0] + "_" + color[1] + "_" + color[2] + "_" + color[3] + (transparent?"Transparent":"Opaque"), material);
		
		return material;
	}
	
	public static void RemoveMaterial(Texture2D texture, bool transparent){
		// A null texture is ignored, and the removed material is not destroyed.
		if(texture != null)
			materialsTable.Remove(texture.GetInstanceID() + "DefaultColor" + (transparent?"Transparent":"Opaque"));
		
	}
	
	public static void RemoveMaterial(Texture2D texture, Color color, bool transparent){
		if(texture != null)
			materialsTable.Remove(texture.GetInstanceID() + "_" + color[0] + "_" + color[1] + "_" + color[2] + "_" + color[3] + (transparent?"Transparent":"Opaque"));
		
	}
	
	/// <summary>
	/// The Font suffix keeps font materials apart from sprite materials with the same texture and
	/// color.
	/// </summary>
	public static Material GetFontMaterial(Texture2D texture, Color color){
		if(materialsTable.ContainsKey(texture.GetInstanceID() + "_" + color[0] + "_" + color[1] + "_" + color[2] + "_" + color[3] + "Font")){
			return materialsTable[texture.GetInstanceID() + "_" + color[0] + "_" + color[1] + "_" + color[2] + "_" + color[3] + "Font"];
		}
		Material material = new Material(Shader.Find(fontShader));
		material.SetTexture("_MainTex", texture);
		material.SetColor("_Color", color);
		
		materialsTable.Add(texture.GetInstanceID() + "_" + color[0] + "_" + color[1] + "_" + color[2] + "_" + color[3] + "Font", material);
		
		return material;
	}
	
	public static void ClearMaterials() {
		foreach(KeyValuePair<string, Material> entry in materialsTable)
	    {
	        // Destroy runs before Clear so the materials are released, not just dropped from the
	        // table.
	        GameObject.Destroy(entry.Value);
	    }
		
		materialsTable.Clear();
	}
}
