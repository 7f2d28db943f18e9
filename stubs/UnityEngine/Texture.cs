// A plain stand-in for the Unity engine: textures hold their size and no pixels.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public int width { get { return m_Width; } }

		public int height { get { return m_Height; } }
	}

	public sealed class Texture2D : Texture
	{
		// A blank 64 by 64 texture, as the stand-in's Resources hands out for art it does not have.
		private Texture2D () : this (64, 64)
		{
		}

		public Texture2D (int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}
	}
}
