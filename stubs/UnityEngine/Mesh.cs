// A plain stand-in for the Unity engine: meshes hold their arrays and bounds; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		internal Vector3[] m_Normals = new Vector3[0];
		private Vector2[] m_Uv = new Vector2[0];
		internal int[] m_Triangles = new int[0];
		private Bounds m_Bounds;

		// The filter this mesh is the own copy of (see MeshFilter.mesh).
		internal MeshFilter instanceOwner;

		/// <summary>A copy of the vertices; setting them recomputes the bounds.</summary>
		public Vector3[] vertices {
			get { return (Vector3[])m_Vertices.Clone (); }
			set {
				m_Vertices = value != null ? (Vector3[])value.Clone () : new Vector3[0];
				RecalculateBounds ();
			}
		}

		public Vector3[] normals {
			set { m_Normals = value != null ? (Vector3[])value.Clone () : new Vector3[0]; }
		}

		public Vector2[] uv {
			get { return (Vector2[])m_Uv.Clone (); }
			set { m_Uv = value != null ? (Vector2[])value.Clone () : new Vector2[0]; }
		}

		public int[] triangles {
			set { m_Triangles = value != null ? (int[])value.Clone () : new int[0]; }
		}

		public Bounds bounds {
			get { return m_Bounds; }
		}

		public void Clear ()
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_Uv = new Vector2[0];
			m_Triangles = new int[0];
		}

		public void RecalculateBounds ()
		{
			if (m_Vertices.Length == 0) {
				m_Bounds = new Bounds (Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds (m_Vertices [0], Vector3.zero);
			for (int i = 1; i < m_Vertices.Length; i++) {
				b.Encapsulate (m_Vertices [i]);
			}
			m_Bounds = b;
		}

		/// <summary>Nothing to reorder in the stand-in.</summary>
		public void Optimize ()
		{
		}

		/// <summary>Joins the meshes into this one, each moved by its matrix.</summary>
		public void CombineMeshes (CombineInstance[] combine)
		{
			List<Vector3> verts = new List<Vector3> ();
			List<Vector3> norms = new List<Vector3> ();
			List<Vector2> uvs = new List<Vector2> ();
			List<int> tris = new List<int> ();
			foreach (CombineInstance c in combine) {
				if (c.mesh == null) {
					continue;
				}
				Mesh m = c.mesh;
				int offset = verts.Count;
				foreach (Vector3 v in m.m_Vertices) {
					verts.Add (c.transform.MultiplyPoint3x4 (v));
				}
				foreach (Vector3 n in m.m_Normals) {
					norms.Add (c.transform.MultiplyVector (n).normalized);
				}
				uvs.AddRange (m.m_Uv);
				foreach (int t in m.m_Triangles) {
					tris.Add (t + offset);
				}
			}
			m_Vertices = verts.ToArray ();
			m_Normals = norms.ToArray ();
			m_Uv = uvs.ToArray ();
			m_Triangles = tris.ToArray ();
			RecalculateBounds ();
		}
	}

	public struct CombineInstance
	{
		private Mesh m_Mesh;
		private Matrix4x4 m_Transform;

		public Mesh mesh {
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		public Matrix4x4 transform {
			get { return m_Transform; }
			set { m_Transform = value; }
		}
	}

	public sealed class MeshFilter : Component
	{
		private Mesh m_Mesh;

		public Mesh sharedMesh {
			get { return m_Mesh; }
		}

		/// <summary>This filter's own mesh: a copy of the shared one (or a new empty one) made on first use.</summary>
		public Mesh mesh {
			get {
				if (m_Mesh == null || m_Mesh.instanceOwner != this) {
					Mesh own = new Mesh ();
					own.instanceOwner = this;
					if (m_Mesh != null) {
						own.name = m_Mesh.name + " Instance";
						own.CombineMeshes (new CombineInstance[] { new CombineInstance { mesh = m_Mesh, transform = Matrix4x4.identity } });
					}
					m_Mesh = own;
				}
				return m_Mesh;
			}
			set {
				m_Mesh = value;
				if (value != null && value.instanceOwner == null) {
					value.instanceOwner = this;
				}
			}
		}
	}
}
