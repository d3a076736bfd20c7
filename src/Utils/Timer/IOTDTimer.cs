/*
 * A persistent timer saved under "date_unblocked" that takes time from the server provider.
 * Activation only acts once the timer has expired, and it then moves the expiry to the start of
 * the next day.
 */
namespace Utils.Timer
{
    using Utils.Timer.TimeProviders;
    using System;

    public class IOTDTimer : AbstractPersistentTimer
    {
        protected override ITimeProvider timeProvider
        {
            get { return ServerTimeProvider.Instance; }
        }

        public override void Activate(bool isNeedActivate)
        {
            if (isNeedActivate && Expired)
			{
                // Adds a day and truncates to midnight: at 14:30 the expiry becomes 00:00 of the
                // following day.
                DateTime expirationDate = Now.AddDays(1);
                ExpirationDate = new DateTime(expirationDate.Year, expirationDate.Month, expirationDate.Day);
            }
        }

        public override string SavedDateKey { get { return "date_unblocked"; } }
    }
}
