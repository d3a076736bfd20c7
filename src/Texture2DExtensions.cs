using UnityEngine;

public static class Texture2DExtensions
{
	// The centre of the texture with the proportions of a field of xCount by yCount square pieces.
	public static Texture2D Crop(this Texture2D texture, int xCount, int yCount)
	{
		int width = texture.width, height = texture.height;
		if (width * yCount > height * xCount)
			width = height * xCount / yCount;
		else
			height = width * yCount / xCount;
		var result = new Texture2D(width, height, TextureFormat.RGBA32, false);
		result.SetPixels(0, 0, width, height, texture.GetPixels((texture.width - width) / 2, (texture.height - height) / 2, width, height));
		result.Apply();
		return result;
	}
}
