using System;
using Utils.Timer.TimeProviders;

namespace Utils.Timer
{
	// A countdown to ExpirationDate on the clock of its time provider (local time unless a subclass
	// says otherwise). A pause keeps the remaining time and passes the pause on to the synced timers.
	public abstract class AbstractTimer : ITimer
	{
		protected DateTime expirationDate = DateTime.MinValue;

		private TimeSpan remainingOnPause;

		protected virtual ITimeProvider timeProvider
		{
			get { return LocalTimeProvider.Instance; }
		}

		public virtual DateTime ExpirationDate
		{
			get { return expirationDate; }
			set { expirationDate = value; }
		}

		public DateTime Now
		{
			get { return timeProvider.Now; }
		}

		public bool IsReady
		{
			get { return timeProvider.State == TimeProviderState.READY; }
		}

		public bool Expired
		{
			get { return Paused ? remainingOnPause <= TimeSpan.Zero : Now >= ExpirationDate; }
		}

		public bool Paused { get; private set; }

		public virtual void Activate(bool isNeedActivate)
		{
		}

		public void Stop()
		{
			Paused = false;
			ExpirationDate = DateTime.MinValue;
		}

		public void Pause(bool pause)
		{
			if (pause != Paused)
			{
				if (pause)
				{
					remainingOnPause = ExpirationDate - Now;
				}
				else
				{
					ExpirationDate = Now + remainingOnPause;
				}
				Paused = pause;
				TimerSyncManager.UpdatePauseState(this);
			}
		}
	}
}
