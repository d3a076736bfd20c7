/*
 * Time provider backed by the device clock that always reports READY.
 */
using System;

namespace Utils.Timer.TimeProviders
{
    public class LocalTimeProvider : AbstractSingleton<LocalTimeProvider>, ITimeProvider
    {
        public TimeProviderState State { get { return TimeProviderState.READY; } }

        public DateTime Now { get { return DateTime.Now; } }

        /// <summary>
        /// Being already ready, it never stores a callback. It hands the assigned action straight
        /// to CallActionIfNotNull, and the getter always returns null.
        /// </summary>
        public Action OnReady { get { return null; } set { ActionExtensions.CallActionIfNotNull(value); } }
    }
}
