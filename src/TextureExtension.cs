using System.Collections.Generic;
using UnityEngine;

public static class TextureExtension
{
	// Paints the area of one colour around (x, y), as far as it reaches through side neighbours.
	public static void FloodFillArea(Texture2D texture, int x, int y, Color fillColor)
	{
		int width = texture.width, height = texture.height;
		Color[] pixels = texture.GetPixels();
		Color target = pixels[x + y * width];
		if (target == fillColor)
		{
			return;
		}
		var stack = new Stack<int>();
		stack.Push(x + y * width);
		while (stack.Count > 0)
		{
			int index = stack.Pop();
			if (pixels[index] != target)
			{
				continue;
			}
			pixels[index] = fillColor;
			int px = index % width, py = index / width;
			if (px > 0) stack.Push(index - 1);
			if (px < width - 1) stack.Push(index + 1);
			if (py > 0) stack.Push(index - width);
			if (py < height - 1) stack.Push(index + width);
		}
		texture.SetPixels(pixels);
	}
}
