// Stand-in for Unity's Texture, Texture2D, RenderTexture, Sprite and Graphics.Blit (engine): sizes and pixels held, Blit copies.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal Color[] pixels = new Color[0];

		public int width { get; private set; }
		public int height { get; private set; }

		internal void Resize(int w, int h)
		{
			width = w;
			height = h;
			pixels = new Color[w * h];
		}
	}

	public class Texture2D : Texture
	{
		Texture2D() { }
		public Texture2D(int width, int height) { Resize(width, height); }

	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { Resize(width, height); }
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }

	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
		{
			if (source == null || dest == null) return;
			if (dest.width != source.width || dest.height != source.height) dest.Resize(source.width, source.height);
			source.pixels.CopyTo(dest.pixels, 0);
		}
	}

	public static class SystemInfo
	{
		public static bool supportsImageEffects { get { return true; } }
	}
}
