/*
 * Feeds a character's position on a square laid out in the scene to its materials, and swaps their
 * ground and sky textures for poison or frost textures. Awake collects the tagged square's child
 * points. Start measures the square, fetches the textures from StageInfo and gathers the model
 * renderers. Each frame, UpdateShader turns the world position into 0..1 coordinates for the
 * shaders. Two flags let ending one state fall back to the other if it is still active.
 */
using UnityEngine;

public class LightMapColor : MonoBehaviour
{
	public enum COLOR_STATE
	{
		NONE,
		POISONED,
		FROZEN,
	}

	public Vector2 pos2uv			= Vector2.zero;

	public Renderer[] rendererObjects;
	public bool cancelUpdate		= false;
	public bool finalBoss			= false;

	GameObject lightMapSquare		= null;
	GameObject stageInfo			= null;
	Transform rootSquare			= null;
	System.Collections.Generic.List<Transform> squareVertexes;

	Vector3 diffWithCenter			= Vector3.zero;
	Vector3 normalizedPos			= Vector3.zero;
	float edgeLength				= 0.0f;

	LoadShadersMaterial loadMaterials;

	private bool poisonedFlag		= false;
	private bool frozenFlag			= false;

	public float seconds			= 0.2f;


	/// <summary>
	/// Activates the state
	/// </summary>
	/// <param name="colorState">Color state</param>
	public void ActivateState (COLOR_STATE colorState)
	{
		// Flags are only written inside the loop for a non-null renderer, so with an empty or
		// all-null array the state flags stay as they were.
		for (int i = 0; i < rendererObjects.Length; i++)
		{
			if (rendererObjects[i])
			{
				if (colorState == COLOR_STATE.FROZEN)
				{
					rendererObjects[i].material.SetTexture("_GroundTex", loadMaterials.frozenTexture);
					rendererObjects[i].material.SetTexture("_SkyTex", loadMaterials.frozenTexture);
					frozenFlag = true;
				}
				else if (colorState == COLOR_STATE.POISONED)
				{
					rendererObjects[i].material.SetTexture("_GroundTex", loadMaterials.poisonTexture);
					rendererObjects[i].material.SetTexture("_SkyTex",  loadMaterials.poisonTexture);
					poisonedFlag = true;
				}
				else if (colorState == COLOR_STATE.NONE)
				{
					rendererObjects[i].material.SetTexture("_GroundTex", loadMaterials.groundTexture);
					rendererObjects[i].material.SetTexture("_SkyTex",  loadMaterials.skyTexture);
					frozenFlag = false;
					poisonedFlag = false;
				}
			}
		}
	}

	/// <summary>
	/// Desactivates the state.
	/// </summary>
	/// <param name="colorState">Color state.</param>
	public void DesactivateState (COLOR_STATE colorState)
	{
		// Poison is checked before frost, so with both active, ending poison shows frost, while
		// ending frost keeps poison; passing NONE clears nothing and just reapplies the current
		// state.
		COLOR_STATE actualState = COLOR_STATE.NONE;

		if (colorState == COLOR_STATE.FROZEN)
		{
			frozenFlag = false;
		}

		else if (colorState == COLOR_STATE.POISONED)
		{
			poisonedFlag = false;
		}

		if (poisonedFlag)
		{
			actualState = COLOR_STATE.POISONED;
		}

		else if (frozenFlag)
		{
			actualState = COLOR_STATE.FROZEN;
		}

		ActivateState(actualState);
	}

	void Awake ()
	{
		this.useGUILayout = false;

		squareVertexes = new System.Collections.Generic.List<Transform>();
		// Every direct child of the tagged object becomes a square point, in hierarchy order; the
		// first two are later used to measure the edge.
		lightMapSquare = GameObject.FindGameObjectWithTag("LightMapSquare");
		stageInfo = GameObject.Find("StageInfo");

		if (lightMapSquare != null)
		{
			rootSquare = lightMapSquare.transform;
			
			foreach (Transform square in rootSquare)
			{
				squareVertexes.Add(square);
			}

		}
	}  
   
	void Start ()
	{
		// Without the tagged square, nothing is measured or gathered, so rendererObjects keeps
		// whatever array was assigned in the inspector.
		if (lightMapSquare != null)
		{
			PrepareSceneSquare();
			// The textures used by every state come from this component; SetTexturesInRenderer
			// skips its work if it is missing.
			loadMaterials = stageInfo.GetComponent<LoadShadersMaterial>();
			SearchRenderer(finalBoss);
		}
		UpdateShader();
	}

	void SearchRenderer (bool finalBoss)
	{
		if (!finalBoss)
		{
			rendererObjects = SearchRendererInTransform("Model");

			SetTexturesInRenderer();
		}

		else
		{
			// The final boss is built from two child models, so renderers from both are merged,
			// armor first, and handled as one array.
			Renderer[] renderersLich = SearchRendererInTransform("Model_Lich");
			Renderer[] renderersArmor = SearchRendererInTransform("Model_Armor");

			System.Collections.Generic.List<Renderer> renderers = new System.Collections.Generic.List<Renderer>();
			
			renderers.AddRange(renderersArmor);
			renderers.AddRange(renderersLich);

			rendererObjects = renderers.ToArray();

			SetTexturesInRenderer();
		}
	}

	Renderer[] SearchRendererInTransform (string s)
	{
		// Looks only at a direct child with this exact name, then collects renderers anywhere
		// beneath it.
		Transform model = transform.FindChild(s);
		return model.GetComponentsInChildren<Renderer>();
	}

	void SetTexturesInRenderer()
	{
		if (loadMaterials != null)
		{
			for (int i = 0; i < rendererObjects.Length; i++)
			{
				// Reading material gives each renderer its own material instance, so these
				// textures and the position values never affect other objects sharing the
				// material.
				rendererObjects[i].material.SetTexture("_GroundTex", loadMaterials.groundTexture);
				rendererObjects[i].material.SetTexture("_SkyTex",  loadMaterials.skyTexture);
			}
		}
	}

	void Update ()
	{
		if (!cancelUpdate)
		{
			UpdateShader();
		}
	}

	void UpdateShader ()
	{
		ConvertPos2UV();

		// Positions outside the square are clamped to its border, so a character past the edge
		// gets the edge's value.
		pos2uv.x = Mathf.Clamp01(pos2uv.x);
		pos2uv.y = Mathf.Clamp01(pos2uv.y);
		
		for (int i = 0; i < rendererObjects.Length; i++)
		{
			if (rendererObjects[i])
			{
				rendererObjects[i].material.SetFloat("_XPosNorm", pos2uv.x); 
				rendererObjects[i].material.SetFloat("_YPosNorm", pos2uv.y);
			}
		}
	}

	void PrepareSceneSquare()
	{
		// Stores the offset that moves the square's centre to the world origin, so ConvertPos2UV
		// can measure positions relative to that centre.
		diffWithCenter = Vector3.zero - rootSquare.position;

		// The distance between the first two child points serves as the edge length.
		edgeLength = (squareVertexes[0].position - squareVertexes[1].position).magnitude;
	}

	void ConvertPos2UV()
	{
		// Example: square centred at (10,0,10) with edge 20 and character at (15,0,5) gives
		// finalPos (5,0,-5), normalized (0.25,0,-0.25), and uv (0.75,0.25).
		Vector3 finalPos = this.transform.position + diffWithCenter;

		normalizedPos = (finalPos) / edgeLength;

		// Adding 0.5 moves the centre-relative range of -0.5..0.5 into 0..1; height is ignored and
		// world z becomes uv y.
		pos2uv.x = normalizedPos.x + 0.5f;
		pos2uv.y = normalizedPos.z + 0.5f;
	}

	void OnDestroy ()
	{
		// Renderer references are only cleared when the object is still active and this component
		// is enabled; stageInfo is always released.
		if (gameObject.activeSelf && enabled)
		{
			for (int i = 0; i < rendererObjects.Length; i++)
			{
				if (rendererObjects[i] != null)
				{
					rendererObjects[i] = null;
				}
			}

			rendererObjects = null;
		}

		stageInfo = null;
	}

}
