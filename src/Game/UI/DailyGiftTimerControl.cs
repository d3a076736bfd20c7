/*
 * Ties a timer control to the daily-gift timers and a server-based strategy.
 */
using Utils.Timer;

namespace Game.UI
{
	public class DailyGiftTimerControl : TimerControl
	{
		protected override ITimer timer
		{
			get { return TimerManager.DailyGiftTimers; }
		}

		protected override void SetStrategy()
		{
			Strategy = new ServerStrategy();
		}
	}
}
