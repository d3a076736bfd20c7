using UnityEngine;

public static class DisplayUtils
{
	private const float BaseDpi = 160f;

	// Density-independent pixels to screen pixels; an unknown density counts as the 160 dpi baseline.
	public static float DpToPixel(float dp)
	{
		float dpi = Screen.dpi > 0 ? Screen.dpi : BaseDpi;
		return dp * dpi / BaseDpi;
	}
}
