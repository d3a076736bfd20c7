using UnityEngine;

public static class ScreenSizeHelper
{
	private const float MaxSmartphoneDiagonalInches = 7f;
	private const float WideAspectRatio = 16f / 9f;

	// A screen of known density whose diagonal is under 7 inches.
	public static bool isSmartphone()
	{
		if (Screen.dpi <= 0)
		{
			return false;
		}
		float diagonal = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
		return diagonal < MaxSmartphoneDiagonalInches;
	}

	// 16:9 or wider, in either orientation.
	public static bool IsWideScreen
	{
		get
		{
			float ratio = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
			return ratio >= WideAspectRatio - 0.01f;
		}
	}
}
