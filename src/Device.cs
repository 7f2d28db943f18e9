/*
 * Classifies the device as iPhone, iPad or iPod touch from the current screen size alone. iPhones
 * are matched by exact landscape resolutions (480x320, 960x640, 1136x640), and iPads by an aspect
 * ratio below 1.4. GetIOSDeviceType combines these checks in a fixed order. The per-model
 * properties return a constant false, so each composite property is either its screen-size check
 * or false. Every value is read from Screen on each call and nothing is cached.
 */
using UnityEngine;
    
public class Device
{
    ///
	/// iOS Hardware detection.
	///
	
	public static IOSDeviceType GetIOSDeviceType(){
		if (IsIPhone) return IOSDeviceType.IPHONE;
		if (IsIPad) return IOSDeviceType.IPAD;
		return IOSDeviceType.IPODTOUCH;
	}
	
	/// <summary>
	/// Width over height as floats, so landscape sizes give values above 1; 960x640 gives 1.5.
	/// </summary>
	public static float aspectRatio(){
		return (float)Screen.width/(float)Screen.height;
	}

    
    #region iPhone and iPod touch
    
    /// <summary>
    /// Each screen check compares width and height in this order, so a portrait size such as
    /// 320x480 does not match.
    /// </summary>
    public static bool IsIPhone3Screen
    {
		get {return Mathf.Approximately(Screen.width, 480) && Mathf.Approximately(Screen.height, 320);}
    }

	public static bool IsIPhone4Screen
    {
		get {return Mathf.Approximately(Screen.width, 960) && Mathf.Approximately(Screen.height, 640);}
    }
	
	public static bool IsIPhone5Screen
	{
		get {return Mathf.Approximately(Screen.width, 1136.0f) && Mathf.Approximately(Screen.height, 640.0f);}
	}
	
    public static bool IsIPadLowResScreen
    {
		get {return Mathf.Approximately(Screen.width, 1024) && Mathf.Approximately(Screen.height, 768);}
    }
    
    public static bool IsIPadHighResScreen
    {
		get {return Mathf.Approximately(Screen.width, 2048) && Mathf.Approximately(Screen.height, 1536);}
    }
    
    public static bool IsIPad1
    {
		get {return false;}
    }

	public static bool IsIPad2
    {
		get {return false;}
    }
    
    public static bool IsIPad3
    {
		get {return false;}
    }
    
    public static bool IsIPad4
    {
		get {return false;}
    }
    
    public static bool IsIPadAir
    {
		get {return false;}
    }
	
    public static bool IsIPadMini1
    {
		get {return false;}
    }
	
	public static bool IsIPadMini2
    {
		get {return false;}
    }
	
	/// <summary>
	/// True for ratios narrower than 1.4: 4:3 iPad screens give 1.33, while 960x640 gives 1.5 and
	/// 1136x640 about 1.78.
	/// </summary>
	public static bool IsIPad
	{
		get 
		{
			if (aspectRatio() < 1.4f)
			{
				return true;
			}
			return false;

		}
	}
	
	public static bool IsIPadLowRes
	{
		get
		{
			return IsIPad1 || IsIPad2 || IsIPadMini1;
		}
	}
	
	public static bool IsIPadHighRes
	{
		get
		{
			return IsIPad3 || IsIPad4 || IsIPadAir || IsIPadMini2;
		}
	}

    public static bool IsIPhone2G
    {
		get {return false;}
    }
    
    public static bool IsIPhone3G
    {
		get {return false;}
    }

	public static bool IsIPhone3GS
    {
		get {return false;}
    }
    
    public static bool IsIPhone4
    {
		get {return false;}
    }
    
    public static bool IsIPhone4S
    {
		get {return false;}
    }
	
    public static bool IsIPhone5
    {
		get {return false;} 
    }
    
    public static bool IsIPhone5S
    {
		get {return false;}
    }
    
    public static bool IsIPodTouch2
    {
		get {return false;}
    }
    
    public static bool IsIPodTouch3
    {
		get {return false;}
    }
    
    public static bool IsIPodTouch4
    {
		get {return false;}
    }
	
    public static bool IsIPodTouch5
    {
		get {return false;}
    }
	
	public static bool IsIPhone3Series
    {
		get { return IsIPhone3Screen; }
    }
	
	public static bool IsIPhone4Series
    {
		get { return IsIPhone4Screen; }
    }
	
	public static bool IsIPhone5Series
    {
		get {return IsIPhone5Screen;}
    }
	
	public static bool IsIPhone3Type
	{
		get {return IsIPhone3Series || IsIPodTouch2 || IsIPodTouch3;}
	}
	
	public static bool IsIPhone4Type
	{
		get {return IsIPhone4Series || IsIPodTouch4;}
	}
	
	public static bool IsIPhone5Type
	{
		get {return IsIPhone5Series || IsIPodTouch5;}
	}

    public static bool IsIPhone
    {
		get { return IsIPhone3Screen || IsIPhone4Screen || IsIPhone5Screen ;}
    }
    
    public static bool IsIPodTouch
    {
		get {return IsIPodTouch2 || IsIPodTouch3 || IsIPodTouch4 || IsIPodTouch5;}
    }
    
    #endregion
}
