/*
 * Timers are searched in constructor order; one with an empty saved picture id is free, and a
 * picture without a timer takes and starts the first free one.
 */
using System.Collections.Generic;
using System.Linq;

namespace Utils.Timer
{
	// Hands out the unlock timers: a timer belongs to its picture from Start until Reset.
	public class UnlockPictureTimerFinder
	{
		private readonly UnlockPictureTimer[] timers;

		public UnlockPictureTimerFinder(params UnlockPictureTimer[] timers)
		{
			this.timers = timers;
		}

		public bool IsCanUnlockNewPicture
		{
			get { return timers.Any(isFree); }
		}

		public UnlockPictureTimer FindSameActiveTimer(string singleId)
		{
			// An expired timer still holding the id gives null here, though GetPictureUnlockTimer
			// would return it.
			return timers.FirstOrDefault(timer => timer.UnlockingPictureSingleId == singleId && !timer.Expired);
		}

		public UnlockPictureTimer GetPictureUnlockTimer(string singleId)
		{
			var timer = timers.FirstOrDefault(t => t.UnlockingPictureSingleId == singleId);
			if (timer == null)
			{
				// First throws when no timer is free; IsCanUnlockNewPicture tells beforehand.
				timer = timers.First(isFree);
				timer.Start(singleId);
			}
			return timer;
		}

		public List<string> GetUnlockingPicturesSingleId()
		{
			return timers.Where(timer => !isFree(timer)).Select(timer => timer.UnlockingPictureSingleId).ToList();
		}

		private static bool isFree(UnlockPictureTimer timer)
		{
			return string.IsNullOrEmpty(timer.UnlockingPictureSingleId);
		}
	}
}
