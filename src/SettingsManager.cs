/*
 * Named keys and typed access for values kept in PlayerPrefs. Booleans are stored as the ints 1
 * and 0. Tutorial flags live under keys built from a prefix and the tutorial number.
 */
using UnityEngine;

public static class SettingsManager
{
	/// <summary>
	/// Public key names that callers pass to the getters and setters; the two private keys are used
	/// only inside this class.
	/// </summary>
	public const string isVote = "is_vote";
	public const string DateLastShakePiggyBank = "date_last_shake_piggy_bank";
	public const string SavedAppKey = "saved_app";
	public const string PopUpGoToDailyPuzzlesLastShowingDate = "popup_go_to_daily_puzzles_last_showing_date";
	public const string PopUpGoToDailyPuzzlesWasShowed = "popup_go_to_daily_puzzles_was_showed";
	public const string lastUsedMode = "last_used_mode";
	public const string IsFirstGameRun = "is_first_game_run";
	public const string IsCoinsRewarded = "is_coins_rewarded";
	public const string IsEmbededPackageOpen = "is_embeded_package_open";
	private const string PackagesVersion = "packages_version";
	private const string TutorialPrefix = "tutorial_";

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	/// <summary>
	/// Any nonzero int reads as true; a missing key gives defaultValue, so GetBoolean(key, true) is
	/// true before anything has been saved.
	/// </summary>
	public static bool GetBoolean(string key, bool defaultValue = false)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public static void SetBoolean(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	/// <summary>
	/// Tutorial 3 lives under "tutorial_3"; a tutorial that was never marked reads as not done.
	/// </summary>
	public static bool GetTutorial(int number)
	{
		return GetBoolean(TutorialPrefix + number);
	}

	public static void SetTutorial(int number, bool isDone)
	{
		SetBoolean(TutorialPrefix + number, isDone);
	}

	// True when the prepacked content was last copied for this version; otherwise the version is
	// recorded and the caller copies it again.
	public static bool isPackagesInActualState(int version)
	{
		// A missing key reads as -1, so the first call with any other version returns false.
		if (GetInt(PackagesVersion, -1) == version)
		{
			return true;
		}
		// Stores the new version, so the next call with the same version returns true.
		SetInt(PackagesVersion, version);
		return false;
	}
}
