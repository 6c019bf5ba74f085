// Stand-in for the TextureScale helper: resizes a texture in place (the stand-in's textures hold no pixels to filter).
using UnityEngine;

public static class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		tex.Resize(newWidth, newHeight);
		tex.Apply();
	}
}
