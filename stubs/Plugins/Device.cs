// Stand-in for the Android device plugins (PermissionListener, AndroidActivity, HideAndroidSystemUI, PackageWatcher): permissions are granted, no other app is installed, the rest does nothing.
using System;
using UnityEngine;

namespace Utils
{
	public static class PermissionListener
	{
		public enum ANDROID_PERMISSION_TYPES
		{
			STARTING_PERMISSIONS,
			EXTERNAL_STORAGE_PERMISSION,
			CAMERA_PERMISSION
		}

		public static void RequestAndroidPermission(ANDROID_PERMISSION_TYPES type, Action onGranted, Action onDenied)
		{
			if (onGranted != null)
			{
				onGranted();
			}
		}
	}
}

public static class AndroidActivity
{
	public static AndroidJavaObject getCurrentActivity()
	{
		return null;
	}
}

public static class HideAndroidSystemUI
{
	public static void DisableNavUI()
	{
	}
}

public static class PackageWatcher
{
	public static bool IsAppInstalled(string packageName)
	{
		return false;
	}
}
