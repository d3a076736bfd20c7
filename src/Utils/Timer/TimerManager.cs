/*
 * The game's shared timers, built once when the class is first used.
 */
namespace Utils.Timer
{
	public static class TimerManager
	{
		public static readonly IOTDTimer IotdTimer = new IOTDTimer();

		public static readonly PiggyTimer PiggyBankTimer = new PiggyTimer();

		public static readonly RandomGiftTimer DailyGiftTimers = new RandomGiftTimer();

		public static readonly UnlockPictureTimer UnlockPictureTimerFirst = new UnlockPictureTimer("first");

		/// <summary>
		/// Must follow UnlockPictureTimerFirst, as static fields start in text order.
		/// </summary>
		public static readonly UnlockPictureTimerFinder UnlockPictureTimerFinder = new UnlockPictureTimerFinder(UnlockPictureTimerFirst);
	}
}
