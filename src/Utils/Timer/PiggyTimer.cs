/*
 * A persistent timer that takes time from the server provider, with its expiry stored under the
 * settings key for the last piggy bank shake. Activating it after expiry sets a new expiry 11
 * hours ahead and schedules a notification for that moment.
 */
using Utils.Timer.TimeProviders;

namespace Utils.Timer
{
    using Notification;

    public class PiggyTimer : AbstractPersistentTimer
    {
        protected override ITimeProvider timeProvider
        {
            get { return ServerTimeProvider.Instance; }
        }

        public override string SavedDateKey { get { return SettingsManager.DateLastShakePiggyBank; } }

        public override void Activate(bool isNeedActivate)
        {
            if (isNeedActivate && Expired) 
			{
                // The expiry is saved through the setter before the notification reads it back as
                // its fire time.
                ExpirationDate = Now.AddHours(11);
                NotificationHelper.ShowNotification (ExpirationDate, 4, Constants.MSG_NOTIFICATION_PIGGY, false, "notification", false);
            }
        }
    }
}
