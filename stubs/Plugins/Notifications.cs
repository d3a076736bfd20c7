// Stand-in for the local notification plugins (NotificationHelper, NotificationManager): notifications are only written to the log.
using System;
using UnityEngine;

namespace Notification
{
	public static class NotificationHelper
	{
		public static void ShowNotification(DateTime fireDate, int id, string message, bool repeat, string icon, bool vibrate)
		{
			Debug.Log("Notification " + id + " at " + fireDate.ToString("s") + ": " + message);
		}

		public static void CancelNotification(DateTime fireDate, int id, string message, bool repeat, string icon)
		{
			Debug.Log("Notification " + id + " cancelled");
		}
	}
}

public static class NotificationManager
{
	public static void ShowIOTdNotification()
	{
		Debug.Log("Notification: image of the day");
	}
}
