/*
 * Compile-time switches, runtime flags shared by the whole game, a store link, the saved nickname
 * and the localized texts; every property is computed when read, so a text follows the current
 * language and the nickname follows the saved setting.
 */
using SmartLocalization;
using UnityEngine;

// Flags the game reads and sets, and its texts: each text is the current language's value of the key
// named like the constant (OFFER_TITLE holds {0} for the set name, DOWNLOAD_PACKAGE_MSG for the package name).
public static class Constants
{
	/// <summary>
	/// Being const, these values are built into each reading site, and branches on the two flags
	/// are decided at compile time.
	/// </summary>
	public const bool IS_SHOW_GAME_TIPS = true;
	public const bool PICTURE_LOCK_IS_ENABLE = true;
	public const int FEATURE_PICTURE_COST = 100;

	/// <summary>
	/// Plain static fields: any code may change them, the change lasts until the app restarts, and
	/// nothing here saves it.
	/// </summary>
	public static bool ContolsIsActive = true;
	public static bool EnablePuzzleStiking = true;
	public static bool PieceInTrayOnStart = false;
	public static bool IsLockedFieldOnStart = false;

	/// <summary>
	/// The market: scheme opens the Android store page of the app whose package name
	/// Application.identifier gives.
	/// </summary>
	public static string RATE_US_URL { get { return "market://details?id=" + Application.identifier; } }
	/// <summary>
	/// Read from SettingsManager at every access, with string.Empty passed as the fallback value.
	/// </summary>
	public static string USER_NICKNAME { get { return SettingsManager.GetString("user_nickname", string.Empty); } }

	/// <summary>
	/// Each of these looks its key up again on every read and caches nothing, so a language change
	/// shows at the next read.
	/// </summary>
	public static string MSG_NOTIFICATION_PIGGY { get { return text("MSG_NOTIFICATION_PIGGY"); } }
	public static string MSG_NOTIFICATION_UNLOCK_PICTURE { get { return text("MSG_NOTIFICATION_UNLOCK_PICTURE"); } }
	public static string PURCHASE_BUNDLE_POPUP_MSG { get { return text("PURCHASE_BUNDLE_POPUP_MSG"); } }
	public static string SPECIAL_EVENT_TITLE_OUT_PIECES { get { return text("SPECIAL_EVENT_TITLE_OUT_PIECES"); } }
	public static string SPECIAL_EVENT_MSG_OUT_PIECES { get { return text("SPECIAL_EVENT_MSG_OUT_PIECES"); } }
	public static string MSG_SYNC_ACCOUNT_DIALOG { get { return text("MSG_SYNC_ACCOUNT_DIALOG"); } }
	public static string ANSWER_CURRENT_SYNC_ACCOUNT_DIALOG { get { return text("ANSWER_CURRENT_SYNC_ACCOUNT_DIALOG"); } }
	public static string NO_INTERNET_CONNECTION_TITLE { get { return text("NO_INTERNET_CONNECTION_TITLE"); } }
	public static string NO_INTERNET_CONNECTION_MSG { get { return text("NO_INTERNET_CONNECTION_MSG"); } }
	public static string TITLE_ERROR_LOGIN_FB_POPUP { get { return text("TITLE_ERROR_LOGIN_FB_POPUP"); } }
	public static string MSG_ERROR_LOGIN_FB_POPUP { get { return text("MSG_ERROR_LOGIN_FB_POPUP"); } }
	public static string PERMISSION_POPUP_TITLE { get { return text("PERMISSION_POPUP_TITLE"); } }
	public static string CAMERA_PERMISSION_MESSAGE { get { return text("CAMERA_PERMISSION_MESSAGE"); } }
	public static string MEDIA_STORAGE_PERMISSION_MESSAGE { get { return text("MEDIA_STORAGE_PERMISSION_MESSAGE"); } }
	public static string MESSAGE_SUCCESSFULLY_DOWNLOAD_PERSONAL_CONTENT { get { return text("MESSAGE_SUCCESSFULLY_DOWNLOAD_PERSONAL_CONTENT"); } }
	public static string TITLE_FAILED_UPDATE_PERSONAL_CONTENT { get { return text("TITLE_FAILED_UPDATE_PERSONAL_CONTENT"); } }
	public static string MSG_FAILED_UPDATE_PERSONAL_CONTENT { get { return text("MSG_FAILED_UPDATE_PERSONAL_CONTENT"); } }
	public static string TITLE_WINDOW_NOT_SETUP_EMAIL_ACCOUNT { get { return text("TITLE_WINDOW_NOT_SETUP_EMAIL_ACCOUNT"); } }
	public static string MESSAGE_WINDOW_NOT_SETUP_EMAIL_ACCOUNT { get { return text("MESSAGE_WINDOW_NOT_SETUP_EMAIL_ACCOUNT"); } }
	public static string TEXT_BUTTON_CLOSE_POP_UP_IOS { get { return text("TEXT_BUTTON_CLOSE_POP_UP_IOS"); } }
	public static string MESSAGE_SUCCESSFULLY_SYNC_PACKAGES { get { return text("MESSAGE_SUCCESSFULLY_SYNC_PACKAGES"); } }
	public static string UpdatePopUpText { get { return text("UpdatePopUpText"); } }
	public static string UpdatePopUpPositiveBtnText { get { return text("UpdatePopUpPositiveBtnText"); } }
	public static string UpdatePopUpNegativeBtnText { get { return text("UpdatePopUpNegativeBtnText"); } }
	public static string DOWNLOAD_PACKAGE_TITLE { get { return text("DOWNLOAD_PACKAGE_TITLE"); } }
	public static string IMAGE_FOR { get { return text("IMAGE_FOR"); } }
	public static string WHOLE_PACKAGE_FOR { get { return text("WHOLE_PACKAGE_FOR"); } }
	public static string INVITE_FRIENDS_TEXT { get { return text("INVITE_FRIENDS_TEXT"); } }
	public static string PLAY_KEY { get { return text("PLAY_KEY"); } }
	public static string QUIT_GAME_TITLE { get { return text("QUIT_GAME_TITLE"); } }
	public static string QUIT_GAME_MSG { get { return text("QUIT_GAME_MSG"); } }
	public static string DELETE_PICTURE_TITLE { get { return text("DELETE_PICTURE_TITLE"); } }
	public static string DELETE_PICTURE_MSG { get { return text("DELETE_PICTURE_MSG"); } }
	public static string IOTD_NOT_AVAILABLE_TITLE { get { return text("IOTD_NOT_AVAILABLE_TITLE"); } }
	public static string IOTD_NOT_AVAILABLE_MSG { get { return text("IOTD_NOT_AVAILABLE_MSG"); } }
	public static string BUY_SINGLE_PICTURE_OR_FULL_SET_TITLE { get { return text("BUY_SINGLE_PICTURE_OR_FULL_SET_TITLE"); } }
	public static string BUY_SINGLE_PICTURE_OR_FULL_SET_MSG { get { return text("BUY_SINGLE_PICTURE_OR_FULL_SET_MSG"); } }
	/// <summary>
	/// Returned unformatted: the caller must fill its {0} with the set name itself.
	/// </summary>
	public static string OFFER_TITLE { get { return text("OFFER_TITLE"); } }
	public static string REWARD_TITLE { get { return text("REWARD_TITLE"); } }
	public static string LIFETIME_REWARD_TITLE { get { return text("LIFETIME_REWARD_TITLE"); } }
	public static string TITLE_TIME_EXPIRED_IOTD { get { return text("TITLE_TIME_EXPIRED_IOTD"); } }
	public static string MSG_TIME_EXPIRED_IOTD { get { return text("MSG_TIME_EXPIRED_IOTD"); } }

	/// <summary>
	/// Fills the {0} of the localized message with packageName: a text "Download {0}?" and
	/// "Animals" give "Download Animals?"; string.Format throws FormatException if the text uses
	/// {1} or higher.
	/// </summary>
	public static string getDownloadPackageMessageMessage(string packageName)
	{
		return string.Format(text("DOWNLOAD_PACKAGE_MSG"), packageName);
	}

	/// <summary>
	/// Every text goes through LanguageManager.Instance here, so changing the text source means
	/// changing only this method.
	/// </summary>
	private static string text(string key)
	{
		return LanguageManager.Instance.GetTextValue(key);
	}
}
