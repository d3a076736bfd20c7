/*
 * Declares a timer that adds nothing to AbstractTimer and inherits all of its behaviour.
 */
namespace Utils.Timer
{
    using Utils.Timer.TimeProviders;

    public class NoAdsTimer : AbstractTimer
    {
    }
}
