// Stand-in for the engine's Texture and RenderTexture: a size and nothing else.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class RenderTexture : Texture
	{
	}
}
