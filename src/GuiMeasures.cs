using UnityEngine;
using System.Collections;

/// <summary>
/// Every resolution branch loads the same 960x640 table, so all measures are in that reference
/// space.
/// </summary>
public sealed class GuiMeasures
{
	static Hashtable measures = new Hashtable();
	static bool initialized = false;
	
	public static void initialize()
	{
		if(!initialized)
		{
            if (Screen.width == 960 && Screen.height == 640) // IPHONE
            {
                iphoneMeasuresInit();
            }
            else if(Screen.width == 1136 && Screen.height == 640) // IPHONE 5
            {
                iphoneMeasuresInit();
            }
			else if(Screen.width == 1024 && Screen.height == 768) // IPAD
			{
				iphoneMeasuresInit();
			}
            else if (Screen.width == 2048 && Screen.height == 1536) // IPAD RETINA
            {
                iphoneMeasuresInit(); // Misma medida que en retina porque al generar los datos para spritesheets ya se hace el cambio de tamaño
            }
			else // DEFAULT MEASURES
			{
                iphoneMeasuresInit(); // Los de PC son los del iPhone
			}

        	// Set after loading so a second call cannot Add the same keys again, which would throw
        	// on the Hashtable.
        	initialized = true;
		}
	}
	
	static void iphoneMeasuresInit()
	{		
		measures.Add("screen", new Rect(0,0,960,640));
    
        measures.Add("playerMenu_InitGUI", new Rect(290, -20, 580, 160));
        measures.Add("backButton_InitGUI", new Rect(0, 500, 184, 121));
		measures.Add("playerInfo_GameGUI", new Rect(300, 0, 400, 60));
		measures.Add("pauseButton_GameGUI", new Rect(878, 5, 77, 75));
	}
	
	/// <summary>
	/// Returns null for unknown names or before initialize() has run, so callers must check
	/// HasValue.
	/// </summary>
	public static Rect? GetMeasure(string measureName)
	{		
		if(measures.ContainsKey(measureName))
		{
			return (Rect)measures[measureName];
		}
		
		return null;
	}
}
