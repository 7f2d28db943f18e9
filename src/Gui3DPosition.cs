/*
 * Picks a GUI position by exact screen resolution: 960x640 and 1136x640 have their own values, and
 * any other size, portrait ones included, gets guiPosition_IPadFull.
 */
using UnityEngine;

public class Gui3DPosition
{
	
	public Vector3 guiPosition_IPhone4s;
	public Vector3 guiPosition_IPhone5;
	public Vector3 guiPosition_IPadFull;
	
	public Vector3 position
	{
		get {
			if (Screen.width == 960 && Screen.height == 640)
			{
				return guiPosition_IPhone4s;
			}
			
			if (Screen.width == 1136 && Screen.height == 640)
			{
				return guiPosition_IPhone5;
			}
			return guiPosition_IPadFull;
		}
	}
}
