// A plain stand-in for the Unity engine: shaders and materials hold their names and values; nothing
// is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader> ();

		/// <summary>One shader object per name; the stand-in knows every name.</summary>
		public static Shader Find (string name)
		{
			Shader shader;
			if (!shaders.TryGetValue (name, out shader) || shader == null) {
				shader = new Shader ();
				shader.name = name;
				shaders [name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		private Shader m_Shader;
		private int m_RenderQueue = -1;
		private Dictionary<string, Color> colors = new Dictionary<string, Color> ();
		private Dictionary<string, float> floats = new Dictionary<string, float> ();
		private Dictionary<string, Texture> textures = new Dictionary<string, Texture> ();

		// The renderer this material is the own copy of (see Renderer.material).
		internal Renderer instanceOwner;

		// For a placeholder material made by the stand-in's Resources.
		private Material ()
		{
		}

		public Material (Shader shader)
		{
			m_Shader = shader;
			name = shader != null ? shader.name : "";
		}

		/// <summary>A copy with the same shader and values.</summary>
		public Material (Material source)
		{
			name = source.name;
			m_Shader = source.m_Shader;
			m_RenderQueue = source.m_RenderQueue;
			colors = new Dictionary<string, Color> (source.colors);
			floats = new Dictionary<string, float> (source.floats);
			textures = new Dictionary<string, Texture> (source.textures);
		}

		public Shader shader {
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		/// <summary>The main color, "_Color".</summary>
		public Color color {
			get { return GetColor ("_Color"); }
			set { SetColor ("_Color", value); }
		}

		public int renderQueue {
			get { return m_RenderQueue; }
			set { m_RenderQueue = value; }
		}

		/// <summary>A color not set yet reads white, the usual default of a shader's color.</summary>
		public Color GetColor (string propertyName)
		{
			Color c;
			return colors.TryGetValue (propertyName, out c) ? c : Color.white;
		}

		public void SetColor (string propertyName, Color color)
		{
			colors [propertyName] = color;
		}

		public void SetFloat (string propertyName, float value)
		{
			floats [propertyName] = value;
		}

		internal float GetFloat (string propertyName)
		{
			float f;
			return floats.TryGetValue (propertyName, out f) ? f : 0f;
		}

		public void SetTexture (string propertyName, Texture texture)
		{
			textures [propertyName] = texture;
		}

		internal Texture GetTexture (string propertyName)
		{
			Texture t;
			return textures.TryGetValue (propertyName, out t) ? t : null;
		}

		/// <summary>Every stand-in shader has "_Color" and "_MainTex"; other names once they are set.</summary>
		public bool HasProperty (string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_MainTex" || colors.ContainsKey (propertyName)
				|| floats.ContainsKey (propertyName) || textures.ContainsKey (propertyName);
		}
	}
}
