/*
 * A timer running to ExpirationDate by its own Now; it can pause or stop.
 */
using System;

namespace Utils.Timer
{
	public interface ITimer
	{
		bool IsReady { get; }

		bool Expired { get; }

		bool Paused { get; }

		DateTime ExpirationDate { get; }

		DateTime Now { get; }

		void Stop();

		void Pause(bool pause);
	}
}
