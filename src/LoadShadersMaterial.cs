/*
 * Holds textures and colors set in the inspector. On Awake, it loads the poison and frozen status
 * textures from Resources only when they were left unassigned.
 */
using UnityEngine;

public class LoadShadersMaterial : MonoBehaviour 
{
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake () 
	{    
		useGUILayout = false;
        // A texture assigned in the inspector takes priority over this Resources fallback.
        if (poisonTexture == null)
            poisonTexture = (Texture)Resources.Load("Textures/FX/EnemyStatus/Poison");
        if (frozenTexture == null)
            frozenTexture = (Texture)Resources.Load("Textures/FX/EnemyStatus/Frozen");        
    }	
	
	public Texture groundTexture;
	public Texture skyTexture;	
	public Texture poisonTexture;
	public Texture frozenTexture;
	
	public Color baseElementColor;
	public Color characterColor = Color.red;
	public Color bowColor = Color.cyan;
	public Color bracerColor = Color.yellow;
}
