// A plain stand-in for the Unity engine: renderers hold their material and flags; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material m_Material;
		private bool m_Enabled = true;
		internal bool m_CastShadows = true;
		internal bool m_ReceiveShadows = true;

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool castShadows {
			set { m_CastShadows = value; }
		}

		public bool receiveShadows {
			set { m_ReceiveShadows = value; }
		}

		/// <summary>The material as assigned, shared with whatever else uses it.</summary>
		public Material sharedMaterial {
			get { return m_Material; }
			set { m_Material = value; }
		}

		/// <summary>This renderer's own copy of its material, made on first use as Unity does.</summary>
		public Material material {
			get {
				if (m_Material != null && m_Material.instanceOwner != this) {
					Material instance = new Material (m_Material);
					instance.name = m_Material.name + " (Instance)";
					instance.instanceOwner = this;
					m_Material = instance;
				}
				return m_Material;
			}
			set { m_Material = value; }
		}

		public Material[] materials {
			get {
				Material m = material;
				return m != null ? new Material[] { m } : new Material[0];
			}
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[0];

		public void SetVertexCount (int count)
		{
			Vector3[] resized = new Vector3[count];
			System.Array.Copy (positions, resized, System.Math.Min (count, positions.Length));
			positions = resized;
		}

		public void SetPosition (int index, Vector3 position)
		{
			positions [index] = position;
		}
	}
}
