/*
 * Value types that carry the settings for a tutorial message panel, arrow or narrator, namely
 * timings plus a start and end position. Each Create factory fills in defaults and allocates fresh
 * position objects. The step builders then fill those positions per screen layout before handing
 * the data to a step.
 */
using UnityEngine;


public struct GUIMessageData
{
	public string 		textKey;
	public string 		forceText;
	public float		moveInTime;
	public float		moveOutTime;
	/// <summary>
	/// GuiPositions can be set to null, so it is a reference type. Copying this struct copies the
	/// reference, and both copies then share one position object.
	/// </summary>
	public SGObject.GuiPositions	initPos;
	public SGObject.GuiPositions	endPos;
	public bool 		sandwich;
	
	public static GUIMessageData Create( float moveInTime = 0.0f, float moveOutTime = 0.0f, bool sandwich = false )
	{
		GUIMessageData data = new GUIMessageData();
		// Both strings start empty rather than null.
		data.textKey		= string.Empty;
		data.forceText		= string.Empty;
		data.moveInTime		= moveInTime;
		data.moveOutTime	= moveOutTime;
		data.sandwich 		= sandwich;
		
		data.initPos		= new SGObject.GuiPositions();
		data.endPos			= new SGObject.GuiPositions();
		
		return data;
	}

	/// <summary>
	/// Clears the fields of the value it is called on; copies made earlier keep their references.
	/// </summary>
	public void Destroy()
	{
		textKey = null;
		forceText = null;
		initPos = null;
		endPos = null;
	}
}


public struct GUIArrowData
{
	public int					id;
	public TutorialArrow.DIRECTION 		direction;
	public float				delayTime;
	public float				fadeTime;
	public float				loopTime;
	public SGObject.GuiPositions		initPos;
	public SGObject.GuiPositions		endPos;
	
	/// <summary>
	/// Every timing defaults to 0 when it is omitted.
	/// </summary>
	public static GUIArrowData Create( int id, float delayTime = 0.0f, float fadeTime = 0.0f, float loopTime = 0.0f )
	{
		GUIArrowData data	= new GUIArrowData();
		data.id				= id;
		// The direction defaults to UP, and callers override it after Create.
		data.direction		= TutorialArrow.DIRECTION.UP;
		data.delayTime		= delayTime;
		data.fadeTime		= fadeTime;
		data.loopTime		= loopTime;
		
		data.initPos		= new SGObject.GuiPositions();
		data.endPos			= new SGObject.GuiPositions();
		
		return data;
	}
}

public struct GUINarratorData
{
	public float 	moveInTime;
	public float 	moveOutTime;
	public Gui3DPosition	initPos;
	public Gui3DPosition	endPos;
	
	public static GUINarratorData Create( float moveInTime = 0.0f, float moveOutTime = 0.0f )
	{
		GUINarratorData data = new GUINarratorData();
		data.moveInTime		= moveInTime;
		data.moveOutTime	= moveOutTime;
		data.initPos		= new Gui3DPosition();
		data.endPos			= new Gui3DPosition();
		
		return data;
	}
}
