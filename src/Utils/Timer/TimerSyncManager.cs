/*
 * Static registry that links a source timer to follower timers so that pause changes on the source
 * can be pushed to them. Sync and UnSync keep the lists, dropping a source once its list is empty.
 * UpdatePauseState copies the source's Paused flag, or its inverse, to each follower, and
 * ForcePauseState applies a fixed value. Nothing propagates by itself: followers change only when
 * these methods are called, and the registry keeps every timer referenced until it is unsynced.
 */
using System.Collections.Generic;

namespace Utils.Timer
{
    public static class TimerSyncManager
    {
        public static void Sync(ITimer from, ITimer to)
        {
            if (SyncList.ContainsKey(from))
            {
                // Duplicates are not checked, so syncing a pair twice pauses that follower twice,
                // and UnSync removes only one copy.
                SyncList[from].Add(to);
            }
            else
            {
                SyncList.Add(from, new List<ITimer> { to });
            }
        }

        public static void UnSync(ITimer from, ITimer to)
        {
            if (!SyncList.ContainsKey(from))
            {
                return;
            }
            
            SyncList[from].Remove(to);

            // Removing the emptied entry keeps ContainsKey false for sources with no followers.
            if (SyncList[from].Count == 0)
            {
                SyncList.Remove(from);
            }
        }

        public static void UnSyncAll(ITimer from)
        {
            SyncList.Remove(from);
        }

        public static void UpdatePauseState(ITimer from, bool invert = false)
        {
            if (SyncList.ContainsKey(from))
            {
                // XOR with invert: a paused source with invert true unpauses its followers.
                SyncList[from].ForEach(timer => timer.Pause(from.Paused ^ invert));
            }
        }

        public static void ForcePauseState(ITimer from, bool pauseState = true)
        {
            if (SyncList.ContainsKey(from))
            {
                // With the default argument, every follower is paused regardless of the source's
                // own state.
                SyncList[from].ForEach(timer => timer.Pause(pauseState));
            }
        }

        /// <summary>
        /// Keyed by the timers' own equality, so the same instance must be passed to Sync and
        /// UnSync.
        /// </summary>
        private static readonly Dictionary<ITimer, List<ITimer>> SyncList = new Dictionary<ITimer, List<ITimer>>();
    }
}
