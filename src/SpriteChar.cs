/*
 * Holds one bitmap-font glyph's rectangles, offsets, advance and kerning tables. GetKerning
 * returns the adjustment after a given previous character, or 0 when there is no table or no
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteChar {
	
	public int id;
   	public Rect UVs;
	public Rect Raw;
   	public float xOffset;
   	public float yOffset;
   	public float xAdvance;
		
   	public Dictionary<int, float> kernings;
	public Dictionary<int, float> origKernings;
	
   	public float GetKerning(int prevChar) {
		
       	if (kernings == null) return 0;
		
		float res = 0;
		kernings.TryGetValue(prevChar, out res);
		
		return res;
   	}
}
