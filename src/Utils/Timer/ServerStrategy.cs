/*
 * Two strategies map a timer to a state. The local one gives READY when the timer is ready and not
 * expired, and EXPIRED otherwise. The server one first gives NOT_INTERNET when no connection is
 * available, then applies the same test.
 */
using UnityEngine;

namespace Utils.Timer
{
    public class LocalStrategy : AbstractStrategy
    {
        public override TIMER_STATE NextState(ITimer timer)
        {
            return timer.IsReady && !timer.Expired ? TIMER_STATE.READY : TIMER_STATE.EXPIRED;
        }
    }

    public class ServerStrategy : AbstractStrategy
    {
        public override TIMER_STATE NextState(ITimer timer)
        {
            // Connectivity is checked first, so an offline expired timer reports NOT_INTERNET, not
            // EXPIRED.
            if (!InternetStatus.IsInternetAvailable)
            {
                return TIMER_STATE.NOT_INTERNET;
            }

            return timer.IsReady && !timer.Expired ? TIMER_STATE.READY : TIMER_STATE.EXPIRED;
        }
    }

    public abstract class AbstractStrategy
    {
        public abstract TIMER_STATE NextState(ITimer timer);
    }
}
