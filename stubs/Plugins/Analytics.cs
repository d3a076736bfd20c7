// Stand-in for the analytics plugins (Flurry, AppMetrica): events are only written to the log.
using UnityEngine;

public static class FlurryLogger
{
	public static bool isCheckedReturnScene;

	public static void TrackChangeStateGame(bool isExit = false)
	{
		Debug.Log("Flurry: change state game" + (isExit ? " (exit)" : string.Empty));
	}

	public static void TrackOpenPuzzleGallery()
	{
		Debug.Log("Flurry: open puzzle gallery");
	}
}

public static class AppMetricaLogsProvider
{
	public static void ReportUserClickedToCrossPromo()
	{
		Debug.Log("AppMetrica: user clicked to cross promo");
	}
}
