/*
 * The first and last pixels of the source and the result line up: the step maps new pixel 0 to
 * source 0, and the last new pixel to the last source pixel.
 */
using UnityEngine;

// Resizes a texture in place, each new pixel blended from the four nearest source pixels.
public static class TextureScale
{
	public static void Bilinear(Texture2D texture, int newWidth, int newHeight)
	{
		Color32[] source = texture.GetPixels32();
		int width = texture.width, height = texture.height;
		// Spacing of the sampled source positions; e.g. width 5 scaled to 3 gives a step of 2,
		// sampling 0, 2 and 4. A single new column samples column 0 only.
		float stepX = newWidth > 1 ? (width - 1f) / (newWidth - 1) : 0f;
		float stepY = newHeight > 1 ? (height - 1f) / (newHeight - 1) : 0f;
		var result = new Color32[newWidth * newHeight];
		for (int y = 0; y < newHeight; y++)
		{
			float sy = y * stepY;
			// y1 is clamped so the last row does not read past the texture; x1 below works the
			// same way.
			int y0 = (int)sy, y1 = Mathf.Min(y0 + 1, height - 1);
			for (int x = 0; x < newWidth; x++)
			{
				float sx = x * stepX;
				int x0 = (int)sx, x1 = Mathf.Min(x0 + 1, width - 1);
				Color32 bottom = Color32.Lerp(source[y0 * width + x0], source[y0 * width + x1], sx - x0);
				Color32 top = Color32.Lerp(source[y1 * width + x0], source[y1 * width + x1], sx - x0);
				result[y * newWidth + x] = Color32.Lerp(bottom, top, sy - y0);
			}
		}
		// Resize discards the old pixels, which is why the source was read first.
		texture.Resize(newWidth, newHeight);
		texture.SetPixels32(result);
		texture.Apply();
	}
}
