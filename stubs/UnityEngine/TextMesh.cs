// A plain stand-in for the Unity engine: a text mesh holds its text; nothing is drawn.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		internal string m_Text = "";

		public string text {
			set { m_Text = value; }
		}
	}
}
