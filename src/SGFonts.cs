/*
 * Caches one SpriteFont per TextAsset, building it on the first request and returning that same
 * instance afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SGFonts {
	public static Dictionary<TextAsset, SpriteFont> fontsTable = new Dictionary<TextAsset, SpriteFont>();
	
	public static SpriteFont GetFont(TextAsset textAsset){
		
		if(!fontsTable.ContainsKey(textAsset)){
			fontsTable.Add(textAsset, new SpriteFont(textAsset));
		}
		return fontsTable[textAsset];
	}
}
