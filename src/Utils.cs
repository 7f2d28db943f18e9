/*
 * Static helpers for gameplay code: enum conversion, null-tolerant string handling, float
 * comparison, degree-based sine and cosine, a frame timer, and walks over a transform hierarchy.
 * The hierarchy helpers climb parents or recurse depth-first through children, and the children
 * walk can stop at any branch a predicate rejects. Two comparers turn an item's type into a fixed
 * rank so that lists of arrow or potion objects sort in a set order.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static class Utils
{
    public static readonly float gravity = -9.81f;//magnitude of gravity (Newtons/Kg)
    /// <summary>
    /// Reciprocal of the signed gravity, so it is negative like gravity itself.
    /// </summary>
    public static readonly float oneOverGravity = 1f/gravity;
    public static readonly float PI = 3.14159265358979323846f;
    public static readonly float TWO_PI = 2*PI;
    public static readonly float PI_OVER_TWO = PI/2;
    public static readonly float PI_OVER_FOUR = PI/4;
    public static readonly float ONE_OVER_PI = 1f/PI;
    public static readonly float ONE_OVER_TWO_PI = 1f/(2*PI);
    /// <summary>
    /// Absolute tolerance used by the two-argument Approximately.
    /// </summary>
    public static readonly float EPSILON = 1E-3f;//0.001f

    public static int Length<MyEnum>()
    {
        // Counts what Enum.GetValues returns for the type argument.
        return Enum.GetValues(typeof(MyEnum)).Length;
    }

    public static IEnumerable<T> GetValues<T>()
    {
       return Enum.GetValues(typeof(T)).Cast<T>();
    }

    /// <summary>
    /// Enum.ToObject takes an integral value, so the second type argument must be an integer type
    /// or the call throws.
    /// </summary>
    public static MyEnum ToEnum<MyEnum, Type>(Type valueToConvert)
    {
        return (MyEnum)Enum.ToObject(typeof(MyEnum), valueToConvert);
    }

    //Set every renderer material shader of gameobject and his childs
    //The shaders should have double sided option
    public static void SetShaderOnRenderer(GameObject obj, string shaderName)
    {
        if(obj==null)
            return;
        // The object's own renderer is set here, and GetComponentsInChildren below also returns
        // components on the object itself. Each access to .material gives that renderer its own
        // material instance, so the shader change affects only these renderers.
        if(obj.renderer!=null)
            obj.renderer.material.shader = Shader.Find( shaderName );

        MeshRenderer[] meshRenders = obj.GetComponentsInChildren<MeshRenderer>();
        foreach(MeshRenderer m in meshRenders)
            m.material.shader = Shader.Find( shaderName );
        SkinnedMeshRenderer[] skinnedMeshRenders = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach(SkinnedMeshRenderer m in skinnedMeshRenders)
            m.material.shader = Shader.Find( shaderName );
    }

    //nullsafe version of .ToString()
    public static string SafeToString(this object obj)
    {
        // A null receiver becomes the empty string before ToString is called.
        return (obj ?? String.Empty).ToString();
    }

    //nullsafe case-insensitive comparison
    public static bool SafeCompare(this string a, string b)
    {
        // Either side being null gives false, even when both are null.
        if (a == null || b == null)
            return false;
        else
            return (a.Equals(b, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Measures relative error, the difference divided by the sum of magnitudes. For a=100, b=100.1
    /// and epsilon 0.001: diff 0.1, sum 200.1, ratio about 0.0005, so the result is true.
    /// </summary>
    public static bool ApproximatelyAccurate(float a, float b, float epsilon)//or "slightly different" or "fuzzy compare"
    {
        float absA = System.Math.Abs(a);
        float absB = System.Math.Abs(b);
        float diff = System.Math.Abs(a - b);

        if (a==b)
        { // shortcut, also handles infinities
            return true;
        }
        else if(a == 0 || b == 0 || diff < Single.Epsilon) {
            // a or b is zero or both are extremely close to it
            // relative error is less meaningful here
            return diff < (epsilon * Single.Epsilon);
        }
        else {
            // use relative error
            return diff / (absA + absB) < epsilon;
        }
    }

    
    public static bool Approximately(float a, float b)//use EPSILON value
    {
        // Absolute and strict: 1.0 and 1.0009 match, but 1.0 and 1.001 may not.
        return Mathf.Abs( a - b ) < EPSILON;
    }

    public static bool Approximately(float a, float b,float epsilon)//use own value
    {
        return Mathf.Abs( a - b ) < epsilon;
    }

    //Compute sinus from angle (grades) and get result as float
    public static float Sin(float grades)
    {
        // The factor converts degrees to radians before calling Mathf, so Sin(90) gives 1.
        return Mathf.Sin( 0.0174532924f * grades );
    }

    //Compute cosinus from angle (grades) and get result as float
    public static float Cos(float grades)
    {
        return Mathf.Cos( 0.0174532924f * grades );
    }

    //Swap 2 references
    public static void Swap<T>(ref T lhs, ref T rhs)
    {
        T temp = lhs;
        lhs = rhs;
        rhs = temp;
    }

    /// <summary>
    /// Lazy iterator meant to be stepped once per frame, yielding the elapsed time accumulated from
    /// Time.deltaTime. It yields 0 first, and its last value is always at least duration, so a
    /// caller can use that value to finish. A duration of 0 or less yields nothing.
    /// </summary>
    public static IEnumerable<float> NewTimer(float duration)
    {
        float elapsedTime = 0;
        while( elapsedTime < duration)
        {
            yield return elapsedTime;
            elapsedTime += Time.deltaTime;
            // The extra yield here hands the caller the overshooting final time before the loop
            // condition ends the iteration.
            if( elapsedTime >= duration)
                yield return elapsedTime;
        }
    }

    //Evaluate parameter Condition and break game execution is Condition is false
    [Conditional("UNITY_EDITOR")]
    public static void Assert(bool condition)
    {
        if( !condition )
            UnityEngine.Debug.Break();
    }

    //Evaluate parameter Condition and break game execution if Condition is false
    [Conditional("UNITY_EDITOR")]
    public static void Assert(bool condition, string message)
    {
        if( !condition )
            UnityEngine.Debug.Break();
    }

    public static Comp GetComponentInParent<Comp>(Transform trans) where Comp : Component
	{
		// The search begins at the parent, so a component on trans itself is never returned.
		Transform t = trans.parent;//child t is specified in parameters
		if(t==null)//if begin with child, no parents with this component exist
			return null;
		Comp comp = t.GetComponent< Comp >();
		if (comp!=null)//if found, return it
			return comp;
		// Recurses one level up each time and returns null once it passes the root.
		return GetComponentInParent<Comp>(t);//else recursive search up to the parent
	}

    //Returns the world scale of a transform
    public static Vector3 GetWorldScale(Transform transform)
    {
        Vector3 worldScale = transform.localScale;
        Transform parent = transform.parent;
        
        while (parent != null)
        {
            // The scales are multiplied component by component up the chain. For local (2,1,1)
            // under a parent with scale (0.5,3,1), the result is (1,3,1).
            worldScale = Vector3.Scale(worldScale,parent.localScale);
            parent = parent.parent;
        }
        
        return worldScale;
    }

    public static Camera FindCamera(string name)
    {
        // Returns the first camera with an exactly matching name, or null if none matches.
        // Camera.allCameras lists only enabled cameras.
        Camera [] cameras = Camera.allCameras;
        foreach(Camera c in cameras)
        {
            if( c.name == name )
                return c;
        }

        return null;
    }
    
    public static float FindZNearestToCam(Transform root)
    {
        // The walk skips inactive children together with their whole subtree. The root's own
        // position is not considered.
        Func<Transform,bool> checkActiveTrue = delegate(Transform trans) { return trans.gameObject.activeSelf; };
        // 50 is both the starting value and the result when no visited transform has a z below it.
        float zNearTemp = 50f;
        float zNearest = 50f;
        Action<Transform> endNearestZ = delegate(Transform trans) { zNearTemp = trans.position.z; if(zNearTemp < zNearest) zNearest = zNearTemp; };
        ApplyActionToChilds(root,checkActiveTrue,endNearestZ);

        return zNearest;
    }

    public static Transform[] GetChilds(Transform parent)
    {
        // The array is sized by childCount and filled in enumeration order, so it covers direct
        // children only.
        Transform[] childs = new Transform[parent.childCount];
        int i = 0;
        foreach (Transform child in parent)
        {
            childs[i++] = child; 
        }
            
        return childs;
    }

    public static void ApplyActionToChilds(Transform parent, Action<Transform> actionOverChild)
    {
        // Pre-order, depth-first: each child is handled before its descendants. The parent itself
        // is never passed to the action.
        foreach (Transform child in parent)
        {
            actionOverChild(child);
            ApplyActionToChilds(child,actionOverChild);
        }
    }

    public static void ApplyActionToChilds(Transform parent, Func<Transform,bool> conditionActionForChild, Action<Transform> actionOverChild)
    {
        foreach (Transform child in parent)
        {
            // A rejected child is not acted on and its descendants are not visited.
            if( conditionActionForChild(child) )
            {
                actionOverChild(child);
                ApplyActionToChilds(child,conditionActionForChild,actionOverChild);
            }
        }
    }

    /// <summary>
    /// Returns deep copy of the Vector3[] type array
    /// </summary>
    public static Vector3[] deepCloneVector3Array(Vector3[] origin)
    {
        // An empty input gives an empty array.
        Vector3[] copy = new Vector3[origin.Length];
        for(int i=0 ; i < origin.Length ; i++)
        {
            copy[i] = new Vector3(origin[i].x,origin[i].y,origin[i].z);
        }
        return copy;
    }

    /// <summary>
    /// Returns deep copy of the Vector2[] type array
    /// </summary>
    public static Vector2[] deepCloneVector2Array(Vector2[] origin)
    {
        Vector2[] copy = new Vector2[origin.Length];
        for(int i=0 ; i < origin.Length ; i++)
        {
            copy[i] = new Vector2(origin[i].x,origin[i].y);
        }
        return copy;
    }

    //Get number as string, zero padded below 10, example, 00,01,02,03,04,05, etc
    public static string GetStringID(int n)
    {
        // Pads with one zero only, so 7 becomes "07" and 12 stays "12".
        return (n<10) ? "0"+n.ToString() : n.ToString();  
    }
}//class Utils

//Arrow comparator , sort by arrow type
public class ArrowComparer: IComparer<GameObject>
{
    public ArrowComparer() {}

    // Compares by arrow TYPE, ascending
    int IComparer<GameObject>.Compare(GameObject a, GameObject b)
    {
        // Both objects must carry an Arrow component, because its type is read without a check.
        Arrow arrowA = a.GetComponent<Arrow>();
        Arrow arrowB = b.GetComponent<Arrow>();
        return GetTypeValue(arrowA.type).CompareTo(GetTypeValue(arrowB.type));
    }

    private int GetTypeValue(Item.TYPE type)
    {
        // Plain NORMAL_0 ranks first, then single-effect types, then each element's MULTIPLE and
        // RADIOUS pair. Unlisted types return -1, so they sort ahead of NORMAL_0.
        switch (type)
		{
        case Item.TYPE.NORMAL_0:            return 0;

        case Item.TYPE.ELECTRIC:            return 1;//single
        case Item.TYPE.FIRE:                return 2;
        case Item.TYPE.EXPLOSIVE:           return 3;
        case Item.TYPE.STUN:                return 4;
        case Item.TYPE.ICE:                 return 5;
        case Item.TYPE.POISON:              return 6;


        case Item.TYPE.ELECTRIC_MULTIPLE:   return 7;//multi
        case Item.TYPE.ELECTRIC_RADIOUS:    return 8;

        case Item.TYPE.FIRE_MULTIPLE:       return 9;
        case Item.TYPE.FIRE_RADIOUS:        return 10;

        case Item.TYPE.STUN_MULTIPLE:       return 11;
        case Item.TYPE.STUN_RADIOUS:        return 12;
           
        case Item.TYPE.ICE_MULTIPLE:        return 13;
        case Item.TYPE.ICE_RADIOUS:         return 14;
            
        case Item.TYPE.POISON_MULTIPLE:     return 15;
        case Item.TYPE.POISON_RADIOUS:      return 16;
            
        case Item.TYPE.EXPLOSIVE_MULTIPLE:  return 17;
        case Item.TYPE.EXPLOSIVE_RADIOUS:   return 18;

        default:
            return -1;
        }
    }
}//class ArrowComparer

//Potion comparator , sort by potion type
public class PotionComparer: IComparer<GameObject>
{
    public PotionComparer() {}

    // Compares by potion TYPE, ascending
    int IComparer<GameObject>.Compare(GameObject a, GameObject b)
    {
        // Both objects must carry a Potion component, because its type is read without a check.
        Potion potionA = a.GetComponent<Potion>();
        Potion potionB = b.GetComponent<Potion>();
        return GetTypeValue(potionA.type).CompareTo(GetTypeValue(potionB.type));
    }

    private int GetTypeValue(Potion.TYPE type)
    {
        // The ranks fix the sort order starting with FIRE. Unlisted types return -1 and sort
        // before FIRE.
        switch (type)
		{
        case Potion.TYPE.FIRE:                  return 0;
        case Potion.TYPE.ELECTRIC:              return 1;
        case Potion.TYPE.STAMINA:               return 2;
        case Potion.TYPE.EXPLOSIVE:             return 3;
        case Potion.TYPE.STUN:                  return 4;
        case Potion.TYPE.ICE:                   return 5;
        case Potion.TYPE.POISON:                return 6;
        default:
            return -1;
        }
    }
}//class PotionComparer
