using System;
using Notification;
using Utils.Timer.TimeProviders;

namespace Utils.Timer
{
	// Counts down the unlocking of one picture on the server clock; the picture and the end are saved,
	// so the unlocking goes on between runs until Reset frees the timer.
	public class UnlockPictureTimer : AbstractPersistentTimer
	{
		private const int UnlockHours = 11;
		private const int NotificationId = 6;

		private readonly string key;

		public UnlockPictureTimer(string key)
		{
			this.key = key;
		}

		protected override ITimeProvider timeProvider
		{
			get { return ServerTimeProvider.Instance; }
		}

		public override string SavedDateKey { get { return "date_unlock_picture_" + key; } }

		public string UnlockingPictureSingleId
		{
			get { return SettingsManager.GetString("unlocking_picture_" + key, string.Empty); }
			private set { SettingsManager.SetString("unlocking_picture_" + key, value); }
		}

		public void Start(string singleId)
		{
			UnlockingPictureSingleId = singleId;
			ExpirationDate = Now.AddHours(UnlockHours);
			NotificationHelper.ShowNotification(ExpirationDate, NotificationId, Constants.MSG_NOTIFICATION_UNLOCK_PICTURE, false, "notification", false);
		}

		public void Reset()
		{
			UnlockingPictureSingleId = string.Empty;
			ExpirationDate = DateTime.MinValue;
		}
	}
}
