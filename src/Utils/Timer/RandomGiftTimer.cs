/*
 * A timer whose only change from AbstractTimer is reading time from the server time provider.
 */
using Utils.Timer.TimeProviders;

namespace Utils.Timer
{
    public class RandomGiftTimer : AbstractTimer
    {
        protected override ITimeProvider timeProvider
        {
            get { return ServerTimeProvider.Instance; }
        }
    }
}
