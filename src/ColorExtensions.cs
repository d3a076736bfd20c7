using UnityEngine;

public static class ColorExtensions
{
	// A colour written with 0..255 channels, brought to Unity's 0..1.
	public static Color Color255To1(this Color color)
	{
		return new Color(color.r / 255f, color.g / 255f, color.b / 255f, color.a / 255f);
	}
}
