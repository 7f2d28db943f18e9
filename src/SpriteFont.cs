/*
 * A bitmap font read from a text descriptor in the BMFont text layout, one tag a line with
 * key=value pairs:
 *   common lineHeight=32 base=26 scaleW=256 scaleH=256
 *   char id=65 x=2 y=2 width=18 height=22 xoffset=0 yoffset=4 xadvance=19
 *   kerning first=65 second=86 amount=-2
 * Pixel rectangles count from the texture's top left; the glyphs keep their UVs from the bottom
 * left, a y offset that goes up (the negated yoffset) and each kerning on the second character.
 * The texture itself is loaded apart, from Fonts/<asset name>.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

public class SpriteFont {

	public float LineHeight { get; private set; }

	private Dictionary<int, SpriteChar> chars = new Dictionary<int, SpriteChar>();

	private static Regex pairRegex = new Regex("(\\w+)=(\"[^\"]*\"|\\S+)");

	public SpriteFont(TextAsset fontDefinition) {
		float textureWidth = 1;
		float textureHeight = 1;

		foreach (string line in fontDefinition.text.Split('\n')) {
			string tag = line.Trim().Split(' ')[0];
			Dictionary<string, string> values = new Dictionary<string, string>();
			foreach (Match match in pairRegex.Matches(line)) {
				values[match.Groups[1].Value] = match.Groups[2].Value.Trim('"');
			}

			if (tag == "common") {
				LineHeight = Number(values, "lineHeight");
				textureWidth = Number(values, "scaleW");
				textureHeight = Number(values, "scaleH");
			} else if (tag == "char") {
				SpriteChar spriteChar = new SpriteChar();
				spriteChar.id = (int)Number(values, "id");
				spriteChar.Raw = new Rect(Number(values, "x"), Number(values, "y"), Number(values, "width"), Number(values, "height"));
				spriteChar.UVs = new Rect(spriteChar.Raw.x / textureWidth, 1 - (spriteChar.Raw.y + spriteChar.Raw.height) / textureHeight, spriteChar.Raw.width / textureWidth, spriteChar.Raw.height / textureHeight);
				spriteChar.xOffset = Number(values, "xoffset");
				spriteChar.yOffset = -Number(values, "yoffset");
				spriteChar.xAdvance = Number(values, "xadvance");
				chars[spriteChar.id] = spriteChar;
			} else if (tag == "kerning") {
				SpriteChar second;
				if (chars.TryGetValue((int)Number(values, "second"), out second)) {
					if (second.kernings == null) {
						second.kernings = new Dictionary<int, float>();
					}
					second.kernings[(int)Number(values, "first")] = Number(values, "amount");
				}
			}
		}
	}

	/// <summary>
	/// Null when the font has no glyph for the character.
	/// </summary>
	public SpriteChar GetSpriteChar(char c) {
		SpriteChar res;
		chars.TryGetValue(c, out res);
		return res;
	}

	/// <summary>
	/// Width of a word in font pixels: the advances of its characters plus the kerning of each
	/// pair. Characters the font lacks add nothing.
	/// </summary>
	public float GetWidth(string text) {
		float width = 0;
		for (int i = 0; i < text.Length; i++) {
			SpriteChar spriteChar = GetSpriteChar(text[i]);
			if (spriteChar == null) {
				continue;
			}
			width += spriteChar.xAdvance;
			if (i > 0) {
				width += spriteChar.GetKerning(text[i - 1]);
			}
		}
		return width;
	}

	private static float Number(Dictionary<string, string> values, string key) {
		string value;
		return values.TryGetValue(key, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : 0;
	}
}
