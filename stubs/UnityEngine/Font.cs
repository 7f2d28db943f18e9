// A plain stand-in for the Unity engine: a font asset, held by name only.
namespace UnityEngine
{
	public sealed class Font : Object
	{
	}
}
