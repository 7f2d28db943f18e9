/*
 * Draws a string in a bitmap font as a single combined mesh on a GUI object. Init picks the font
 * asset, loads its texture and a tinted material, and lays the text out. UpdateMesh builds one
 * child GameObject with a quad for each glyph, moving a cursor by kerning, spacing and the
 * two-character "\n" escape, and can wrap words and resize guiSize. It then centers or
 * right-aligns each line, and CombineMesh merges the children into one mesh and keeps copies of
 * its vertices and UVs. UpdateRender clips that mesh to boundObject's rectangle through
 * ResizeMeshes, which always starts again from those copies.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SGLabel : SGObject
{
	public Color				color				= Color.black;
	public string				text;
	
	public TextAsset			fontAsset;
	public bool					multiFont			= false;
	public GuiFonts				guiFonts;
	
	/// <summary>
	/// When true, UpdateMesh resets guiSize and grows it to fit the laid-out glyphs.
	/// adaptedBoundsFreezeX keeps the width fixed and lets only the height grow.
	/// </summary>
	public bool					adaptedBoundsToTextSize	= true;
	public bool					adaptedBoundsFreezeX;
	
	/// <summary>
	/// When set, a line break is inserted before any word that would cross guiSize.x. Layout also
	/// stops once another line would pass guiSize.y.
	/// </summary>
	public bool					trimTextToBoxSize;
	
	public bool					alignRight;
	
	/// <summary>
	/// Added as they are, without dynamicScaleFactor: spacing is added before every glyph and
	/// leading between lines.
	/// </summary>
	public int					spacing;
	public int					leading;

	private SpriteFont			font;
	[NonSerialized]
	public Material				material;
	[NonSerialized]
	public Texture2D			texture;
	
	/// <summary>
	/// Starts true so that the first visible UpdateRender clips the mesh and sizes the collider.
	/// </summary>
	private bool				dirty				= true;

	private float				x1Gui;
	private float				x2Gui;
	private float				y1Gui;
	private float				y2Gui;
	
	private Bounds				bounds;

	private SpriteChar			auxSprite;
	/// <summary>
	/// Holds one slot for each index of text. Slots stay null for escape characters, glyphs the
	/// font lacks and glyphs that fall outside the box.
	/// </summary>
	private GameObject[]		charsObject;
	
	/// <summary>
	/// Layout position in scaled pixels. y starts at 0 and goes negative for each later line.
	/// </summary>
	private Vector2				cursor;
	
	private string				word;
	
	/// <summary>
	/// The final cursor.x of each line, in order. The alignment passes use these widths.
	/// </summary>
	private List<float>			linePixelSizes		= new List<float>();
	
	private Vector3[]			vertices;
	private Vector2[]			uvs;
	
	/// <summary>
	/// Snapshot taken right after combining. ResizeMeshes clones these every time, so repeated
	/// clipping never builds on earlier cuts.
	/// </summary>
	private Vector3[]			originalMeshVertices;
	private Vector2[]			originalMeshUVs;

	private bool				fontsInit;

	private MeshRenderer		meshRenderer;
	private MeshFilter			meshFilter;
	private BoxCollider         boxCollider;

	[Serializable]
	public class GuiFonts {				
		
		public TextAsset	guiFont_IPhone;
		public TextAsset	guiFont_IPad;
		public TextAsset	guiFont_IPadFull;
		
		public TextAsset font
		{
			get
			{
				// Screens with an aspect ratio below 1.4 get the iPad font, and all others get the
				// iPhone font.
				if(Device.aspectRatio() < 1.4f)
				{
					return guiFont_IPad;
				}
				else
				{
					return guiFont_IPhone;
				}
			}
		}
	}

	public override void Init()
	{
		// Runs only once, because properties.initialized is set at the end. Hidden objects
		// (canShow false) stay uninitialized.
		if(!properties.initialized && properties.canShow)
		{
			base.Init();
			if(!fontsInit && multiFont)
			{
				fontAsset = guiFonts.font;
			}
			font = SGFonts.GetFont(fontAsset);
			// The texture is loaded from Resources under Fonts/, using the font asset's name
			// without its extension. Both must share that name.
			texture = (Texture2D)Resources.Load("Fonts/" + Path.GetFileNameWithoutExtension(fontAsset.name), typeof(Texture2D));
			material = SGMaterials.GetFontMaterial(texture, color);

			UpdateMesh ();
			UpdateSGObject ();

            enabled = true;
			properties.initialized = true;

			// initialized is now true, so SetText stores the text again and rebuilds the mesh and
			// SGObject.
			SetText(text);
		}
	}
	
	private void UpdateMesh()
	{		
		if(text.Length == 0)
		{
			return;
		}

		// Sized to the current text. Wrapping lengthens text and replaces this array with a longer
		// one.
		charsObject = new GameObject[text.Length];		
		cursor = Vector2.zero;
		linePixelSizes.Clear();

		// Resets the sizes so the Mathf.Max growth below starts from zero.
		if(adaptedBoundsToTextSize)
		{
			guiSize.y = 0;
			if(!adaptedBoundsFreezeX)
			{
                guiSize.x = 0;
            }
		}

		float width;
		float height;
		float xOffset;
		float yOffset;
		float xAdvance;
		float kerning;
		
		float dynamicScaleFactor;
		// Scales font pixels to the screen height. For example, with an aspect ratio of 1.33 and
		// Screen.height 1536, the factor is 2, so a glyph 20 pixels tall becomes 40.
		if(Device.aspectRatio() < 1.4f)
		{
			dynamicScaleFactor = Screen.height / 768f;
		}
		else
		{
			dynamicScaleFactor = Screen.height / 640f;
		}
		float charHeight = font.LineHeight * dynamicScaleFactor;
		
		for(int auxCharCode = 0; auxCharCode < text.Length; auxCharCode++)
		{
			// A backslash starts a two-character escape, which the else branch consumes.
			if(text[auxCharCode] != '\\')
			{
				auxSprite = font.GetSpriteChar(text[auxCharCode]);

				// Characters missing from the font are skipped. The cursor does not move and their
				// slot stays null.
				if(auxSprite == null)
				{
					continue;
				}
				
				width = auxSprite.Raw.width * dynamicScaleFactor;
				height = auxSprite.Raw.height * dynamicScaleFactor;
				xOffset = auxSprite.xOffset * dynamicScaleFactor;
				yOffset = auxSprite.yOffset * dynamicScaleFactor;
				xAdvance = auxSprite.xAdvance * dynamicScaleFactor;
				
				if(auxCharCode > 0)
				{
					kerning = auxSprite.GetKerning(text[auxCharCode - 1]) * dynamicScaleFactor;
				}
				else
				{
					kerning = 0;
				}
				
				// At a space followed by a non-space, measures the next word, including its
				// trailing space if it has one. For example, with cursor.x 150, a word width of 60
				// and guiSize.x 200, 210 > 200, so "\n" is inserted after the space and the next
				// iteration breaks the line.
				if(trimTextToBoxSize && auxCharCode + 1 < text.Length && text[auxCharCode] == ' ' && text[auxCharCode + 1] != ' ')
				{
					word = text.Substring(auxCharCode + 1);
					if(word.IndexOf(" ") != -1)
                    {
						word = word.Substring(0, word.IndexOf(" ") + 1);
                    }
					
					if(cursor.x + font.GetWidth(word) * dynamicScaleFactor + spacing * word.Length > guiSize.x)
					{                       
						text = text.Insert(auxCharCode + 1, "\\n");

                        GameObject[] newCharsObject = new GameObject[text.Length];
                        
                        // Only the slots before the insertion point can be filled yet, so copying
                        // them keeps the indices lined up with the shifted text.
                        for(int x = 0; x < charsObject.Length; x++)
						{
							newCharsObject[x] = charsObject[x];
						}
						
						charsObject = newCharsObject;
                    }      
				}
				
				// In a fixed box, a glyph is drawn only if it fits along at least one axis.
				// Otherwise it is skipped without moving the cursor.
				if(adaptedBoundsToTextSize || cursor.x + width < guiSize.x || cursor.y + height < guiSize.y)
				{
					if(adaptedBoundsToTextSize)
					{
						if(!adaptedBoundsFreezeX)
						{
							guiSize.x = Mathf.Max(guiSize.x, cursor.x + width);
						}
						// cursor.y is negative on later lines, so its negation gives the depth.
						// For example, with charHeight 30 and leading 4, the second line has
						// cursor.y -34 and guiSize.y becomes 64.
						guiSize.y = Mathf.Max(guiSize.y, -cursor.y + charHeight);
					}
					
					charsObject[auxCharCode]						= new GameObject(auxCharCode.ToString() + "_" + auxSprite.id);
					charsObject[auxCharCode].transform.parent		= gameObject.transform;
					worldEndPoint									= new Vector3(worldInitPoint.x + width * unitaryDistance.x, worldInitPoint.y + height * unitaryDistance.y, gameObject.transform.position.z);

					charsObject[auxCharCode].AddComponent<MeshFilter>();
					charsObject[auxCharCode].GetComponent<MeshFilter>().mesh = CreateCharMesh(
						auxSprite,
						width * unitaryDistance.x,
						height * unitaryDistance.y,
						charsObject[auxCharCode].GetComponent<MeshFilter>().mesh
					);
					
					charsObject[auxCharCode].AddComponent<MeshRenderer>().sharedMaterial = material;
				
					// Kerning and spacing move the cursor before the glyph is placed, and xAdvance
					// moves it after. xOffset and yOffset shift only the quad, not the cursor.
					cursor.x += kerning + spacing;				
					charsObject[auxCharCode].transform.position = new Vector3(
						worldInitPoint.x + (cursor.x + xOffset) * unitaryDistance.x,
						worldInitPoint.y + (cursor.y + yOffset) * unitaryDistance.y,
						gameObject.transform.position.z
					);
					
					cursor.x += xAdvance;
				}
			}
			else
			{
				// Only "\n" breaks the line. Any other character after a backslash is skipped
				// together with it and draws nothing.
				if(text[auxCharCode + 1] == 'n')
				{
					// Stops laying out when a further line of two line heights would go below the
					// box. For example, with guiSize.y 100, cursor.y -60 and charHeight 30: 100 +
					// (-60 - 60) = -20, so the rest of the text is dropped.
					if(trimTextToBoxSize && guiSize.y + (cursor.y - 2f * charHeight) < 0)
					{
						if(!adaptedBoundsToTextSize || !adaptedBoundsFreezeX)
						{
							auxCharCode = text.Length;
							break;
                        }
					}

					// Records the finished line's width before the cursor returns to the left
					// edge.
					linePixelSizes.Add(cursor.x);
					cursor.x = 0;
					cursor.y -= charHeight + leading;
				}
				
				auxCharCode ++;
			}
		}

		// Adds the width of the last line, which ends without an escape.
		linePixelSizes.Add(cursor.x);

		// Shifts every glyph on a line by half the unused width. For example, with guiSize.x 200
		// and a line width of 120, the shift is 100 - 60 = 40. The text is walked in step with
		// linePixelSizes, and +=2 skips each escape pair.
		if(properties.relativePosition && properties.centerX)
		{
			float middlePoint = guiSize.x / 2;
			
			int auxLinePixelSize = 0;
			int auxCharCode = 0;

			for(; auxLinePixelSize < linePixelSizes.Count; auxLinePixelSize++)
			{
				for(; auxCharCode < text.Length && text[auxCharCode] != '\\'; auxCharCode++)
				{
					if(charsObject[auxCharCode] == null)
					{
						continue;
					}
					charsObject[auxCharCode].transform.position = new Vector3(
						charsObject[auxCharCode].transform.position.x + (middlePoint - linePixelSizes[auxLinePixelSize] / 2) * unitaryDistance.x,
						charsObject[auxCharCode].transform.position.y,
						charsObject[auxCharCode].transform.position.z
					);
				}
				
				if(auxCharCode < text.Length && text[auxCharCode] == '\\')
				{
					auxCharCode += 2;
                }
			}
		}
		else if(properties.relativePosition && alignRight && guiSize.x != 0 && guiSize.y != 0)
		{
			int auxLinePixelSize = 0;
			int auxCharCode = 0;
			
			for(; auxLinePixelSize < linePixelSizes.Count; auxLinePixelSize++)
			{
				for(; auxCharCode < text.Length && text[auxCharCode] != '\\' && charsObject[auxCharCode] != null; auxCharCode++)
				{
					charsObject[auxCharCode].transform.position = new Vector3(
						charsObject[auxCharCode].transform.position.x + (guiSize.x - linePixelSizes[auxLinePixelSize]) * unitaryDistance.x,
						charsObject[auxCharCode].transform.position.y,
						charsObject[auxCharCode].transform.position.z
					);
				}
				
				if(auxCharCode < text.Length && text[auxCharCode] == '\\')
				{
					auxCharCode += 2;
				}
			}
		}
		
		CombineMesh();
	}

	public override bool UpdateRender()
	{
		// Needs a combined mesh (meshFilter) and a boundObject to clip against. Returns true only
		// when the mesh was clipped again.
		if(renderer != null && properties.initialized && properties.canShow && meshFilter != null && boundObject != null)
		{
            x1Gui = guiAbsolutePosition.x;
            y1Gui = guiAbsolutePosition.y;
            x2Gui = guiAbsolutePosition.x + guiSize.x;
			y2Gui = guiAbsolutePosition.y + guiSize.y;
			
			// The text lies entirely outside the bounding object, so it is hidden and its collider
			// turned off.
			if(x2Gui <= boundObject.guiAbsolutePosition.x || x1Gui >= boundObject.guiAbsolutePosition.x + boundObject.guiSize.x || y2Gui <= boundObject.guiAbsolutePosition.y || y1Gui >= boundObject.guiAbsolutePosition.y + boundObject.guiSize.y)
			{
				if(boxCollider != null)
                {
					boxCollider.enabled = false;
                }
				renderer.enabled = false;
			}
			else
			{
				// Clamps each edge into boundObject's rectangle. The clipped rectangle is kept in
				// the x/y Gui fields.
				if(x1Gui < boundObject.guiAbsolutePosition.x)
				{
					x1Gui = boundObject.guiAbsolutePosition.x;
					dirty = true;
				}
				if(y1Gui < boundObject.guiAbsolutePosition.y)
				{
					y1Gui = boundObject.guiAbsolutePosition.y;
					dirty = true;
				}
				if(x2Gui > boundObject.guiAbsolutePosition.x + boundObject.guiSize.x)
				{
					x2Gui = boundObject.guiAbsolutePosition.x + boundObject.guiSize.x;
					dirty = true;
				}
				if(y2Gui > boundObject.guiAbsolutePosition.y + boundObject.guiSize.y)
				{
					y2Gui = boundObject.guiAbsolutePosition.y + boundObject.guiSize.y;
					dirty = true;
				}
				// x1Gui - x2Gui is zero or negative, so with a positive guiSize this holds on
				// every visible call and the mesh is clipped each time.
				if((x1Gui - x2Gui) < guiSize.x && (y1Gui - y2Gui) < guiSize.y)
				{
					dirty = true;
				}
				
				if(dirty)
				{
					ResizeMeshes(x1Gui, x2Gui, y1Gui, y2Gui);
					if(boxCollider != null)
					{
						// Refits the collider to the clipped mesh, so input matches only the
						// visible part.
						bounds.center = meshFilter.mesh.bounds.center;
						bounds.size = Vector3.zero;
						bounds.Encapsulate(meshFilter.mesh.bounds);
						boxCollider.center = bounds.center;
						boxCollider.size = bounds.size;
						boxCollider.enabled = true;
					}
					dirty = false;
								
					renderer.enabled = true;
		
					return true;
				}
				renderer.enabled = true;
			}
		}
		
		return false;
	}
	
	public void SetText(string text)
	{
		SetText(text, true);
	}
	
	public void SetText(string text, bool forcedUpdate)
	{
		// An empty string is ignored. Before initialization the text is only stored for Init to
		// lay out.
		if(0 < text.Length)
		{
			if(properties.initialized)
			{
				this.text = text;
				
				UpdateMesh();
				UpdateSGObject();
			}
			else
			{
				this.text = text;
			}
		}
	}
	
	public void SetText(int text)
	{
		SetText(text, true);
	}
	
	public void SetText(int text, bool forcedUpdate)
	{
		// Non-zero values get invariant thousands separators, so 1234567 becomes "1,234,567". Zero
		// is handled separately because "#,#" formats it as an empty string, which SetText would
		// ignore.
		if(text != 0)
		{
			SetText(text.ToString("#,#", System.Globalization.CultureInfo.InvariantCulture), forcedUpdate);
		}
		else
        {
			SetText(text.ToString(), forcedUpdate);
        }
	}
	
	public void SetText(float text)
	{
		SetText(text.ToString(), true);
	}
		
	public void SetColor(Color color)
	{
		this.color = color;
		// Before Init the color is only stored, and Init uses it to pick the material.
		if(properties.initialized)
		{
			material = SGMaterials.GetFontMaterial(texture, color);
			if(renderer != null)
			{
				renderer.sharedMaterial = material;
			}
		}
	}	
	
	private void EnableRenderText(bool enableRender)
	{	
		for(int auxChar = 0; auxChar < gameObject.transform.childCount; auxChar++)
        {
			gameObject.transform.GetChild(auxChar).renderer.enabled = enableRender;
        }
	}
	
	private void ResizeMeshes(float x1, float x2, float y1, float y2)
	{
		// Starts from the unclipped snapshot. Each glyph's four vertices follow the UV order of
		// CreateCharMesh: top-left, top-right, bottom-left, bottom-right.
		vertices = Utils.deepCloneVector3Array(originalMeshVertices);
		uvs = Utils.deepCloneVector2Array(originalMeshUVs);

		// Steps over rows of two vertices that share a y. Local y is guiAbsolutePosition.y minus
		// GUI y, times unitaryDistance.
		for(int auxVertex = 0; auxVertex < vertices.Length; auxVertex += 2)
		{
			if(y1 * unitaryDistance.y > guiAbsolutePosition.y * unitaryDistance.y - vertices[auxVertex].y)
			{
				vertices[auxVertex].y = vertices[auxVertex + 1].y = (guiAbsolutePosition.y - y1) * unitaryDistance.y;
				if(auxVertex % 4 < 2)
				{
					// Moves the top UV toward the bottom UV by the clipped share of the height.
					// For example, cutting 5 off a glyph 20 tall moves the UV a quarter of the
					// way.
					uvs[auxVertex].y = uvs[auxVertex + 1].y = originalMeshUVs[auxVertex].y + (originalMeshUVs[auxVertex + 2].y - originalMeshUVs[auxVertex].y) * (1 - ((vertices[auxVertex].y - vertices[auxVertex + 2].y) / (originalMeshVertices[auxVertex].y - originalMeshVertices[auxVertex + 2].y)));
				}
			}
			
			if(y2 * unitaryDistance.y < guiAbsolutePosition.y * unitaryDistance.y - vertices[auxVertex].y)
			{
				vertices[auxVertex].y = vertices[auxVertex + 1].y = (guiAbsolutePosition.y - y2) * unitaryDistance.y;
				if(auxVertex % 4 > 1)
				{
					uvs[auxVertex].y = uvs[auxVertex + 1].y = originalMeshUVs[auxVertex].y + (originalMeshUVs[auxVertex - 2].y - originalMeshUVs[auxVertex].y) * (1 - ((vertices[auxVertex - 2].y - vertices[auxVertex].y) / (originalMeshVertices[auxVertex - 2].y - originalMeshVertices[auxVertex].y)));
				}
			}
		}
		
		bool auxConditionToBreak = false;
		// Steps of +1 and +3 visit only top-row vertices (0, 1, 4, 5, …). Each one also moves the
		// vertex below it (+2).
		for(int auxVertex = 0; auxVertex < vertices.Length; auxVertex += auxVertex % 2 > 0 ? 3 : 1)
		{
			auxConditionToBreak = false;
			if(x1 * unitaryDistance.x > guiAbsolutePosition.x * unitaryDistance.x + vertices[auxVertex].x)
			{
				vertices[auxVertex].x = vertices[auxVertex + 2].x = (x1 - guiAbsolutePosition.x) * unitaryDistance.x;
				if(auxVertex % 2 == 0)
				{
					uvs[auxVertex].x = uvs[auxVertex + 2].x = originalMeshUVs[auxVertex].x + (originalMeshUVs[auxVertex + 1].x - originalMeshUVs[auxVertex].x) * (1 - ((vertices[auxVertex + 1].x - vertices[auxVertex].x) / (originalMeshVertices[auxVertex + 1].x - originalMeshVertices[auxVertex].x)));
					// Stops a vertex that was just clipped on the left from also being clipped on
					// the right.
					auxConditionToBreak = true;
				}
			}
			
			if(x2 * unitaryDistance.x < guiAbsolutePosition.x * unitaryDistance.x + vertices[auxVertex].x && !auxConditionToBreak)
			{
				vertices[auxVertex].x = vertices[auxVertex + 2].x = (x2 - guiAbsolutePosition.x) * unitaryDistance.x;
				if(auxVertex % 2 != 0)
				{
					uvs[auxVertex].x = uvs[auxVertex + 2].x = originalMeshUVs[auxVertex].x + (originalMeshUVs[auxVertex - 1].x - originalMeshUVs[auxVertex].x) * (1 - ((vertices[auxVertex].x - vertices[auxVertex - 1].x) / (originalMeshVertices[auxVertex].x - originalMeshVertices[auxVertex - 1].x)));
				}
			}
		}

		meshFilter.mesh.vertices = vertices;
		meshFilter.mesh.uv = uvs;
	}
	
	private Mesh CreateCharMesh(SpriteChar charSprite, float width, float height, Mesh mesh)
	{
		// The order of these UVs decides which mesh corners the clipping in ResizeMeshes treats as
		// top and left.
		Vector2[] charUVs = new Vector2[]{
			new Vector2(charSprite.UVs.x, charSprite.UVs.y + charSprite.UVs.height),
			new Vector2(charSprite.UVs.x + charSprite.UVs.width, charSprite.UVs.y + charSprite.UVs.height),
			new Vector2(charSprite.UVs.x, charSprite.UVs.y),
			new Vector2(charSprite.UVs.x + charSprite.UVs.width, charSprite.UVs.y)
		};
        
		return SGUtils.SimpleMeshPlane(
			width,
			height,
			charUVs,
			mesh
		);
	}
	
	public IEnumerator CombineMeshCoroutine()
	{
		// Waits until the end of the frame before merging the glyph children.
		yield return new WaitForEndOfFrame();
		CombineMesh();
	}
	
	public void CombineMesh()
	{
		if(text.Length == 0)
		{
			return;
		}
		
		Vector3 auxPosition = transform.position;
		// The parent is moved to the origin so that the children's localToWorld matrices describe
		// the mesh relative to this object. Its position is restored after combining.
		transform.position = Vector3.zero;

		meshRenderer = GetComponent<MeshRenderer>();
		if(meshRenderer == null)
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		
		// Assumes every child is a glyph with a MeshFilter, because the array is sized to
		// childCount.
		MeshFilter[] meshFilters = new MeshFilter[transform.childCount];

		int auxCount = 0;
		foreach(Transform child in transform)
		{
			meshFilters[auxCount] = child.GetComponent<MeshFilter>();
			auxCount++;
		}
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];
			
		for(int auxMesh = 0; auxMesh < meshFilters.Length; auxMesh++)
		{
			meshFilters[auxMesh].transform.position = transform.InverseTransformPoint(meshFilters[auxMesh].transform.position);
			
            combine[auxMesh].mesh = meshFilters[auxMesh].sharedMesh;
			combine[auxMesh].transform = meshFilters[auxMesh].transform.localToWorldMatrix;
			
			// Each child's mesh has been captured into combine, so the child objects are detached
			// and destroyed.
			meshFilters[auxMesh].gameObject.SetActive(false);
			meshFilters[auxMesh].transform.parent = null;
			
			Destroy(meshFilters[auxMesh].renderer);
			Destroy(meshFilters[auxMesh].mesh);
			Destroy(meshFilters[auxMesh].gameObject);
        }

		meshFilter = GetComponent<MeshFilter>();
		if(meshFilter == null)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}

		meshFilter.mesh.CombineMeshes(combine);
		
		renderer.sharedMaterial = material;
		renderer.castShadows = false;
		renderer.receiveShadows = false;
		
		transform.position = auxPosition; 

		// These copies give ResizeMeshes its unclipped starting point. Any rebuild must refresh
		// them.
		originalMeshVertices = Utils.deepCloneVector3Array(meshFilter.mesh.vertices);
		originalMeshUVs = Utils.deepCloneVector2Array(meshFilter.mesh.uv);
		
		vertices = Utils.deepCloneVector3Array(meshFilter.mesh.vertices);
		uvs = Utils.deepCloneVector2Array(meshFilter.mesh.uv);
	}
}
