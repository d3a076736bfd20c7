/*
 * A clock: Now gives its time and State tells whether that time is ready.
 */
using System;

namespace Utils.Timer.TimeProviders
{
	public interface ITimeProvider
	{
		TimeProviderState State { get; }

		DateTime Now { get; }
	}
}
