// A plain stand-in for the Unity engine: the attributes the scripts carry, and the layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	/// <summary>AddComponent adds the required components first, when the object lacks them.</summary>
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] types;

		public RequireComponent (Type requiredComponent)
		{
			types = new Type[] { requiredComponent };
		}

		public RequireComponent (Type requiredComponent, Type requiredComponent2)
		{
			types = new Type[] { requiredComponent, requiredComponent2 };
		}

		public RequireComponent (Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
		{
			types = new Type[] { requiredComponent, requiredComponent2, requiredComponent3 };
		}
	}

	public struct LayerMask
	{
		// The engine's built-in layers, then the project's own (from 8), as the scripts name them.
		private static readonly string[] names = {
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", null, null, null,
			"GUI", "CollisionDetector", "FinalBoss", "FireBall", "HitCritical", "HitHalf", "HitNormal",
			"HitShield", "PotionTerrain", "Tower", "Strategic"
		};

		private int mask;

		public static implicit operator int (LayerMask mask)
		{
			return mask.mask;
		}

		public static implicit operator LayerMask (int intVal)
		{
			LayerMask m;
			m.mask = intVal;
			return m;
		}

		public static int NameToLayer (string layerName)
		{
			return Array.IndexOf (names, layerName);
		}
	}
}
