/*
 * A timer control for one picture's unlock timer. The caller supplies the timer with SetTimer and
 * binds a label with SetVisual, and the control uses a server strategy.
 */
using System;
using Utils.Timer;

public class UnlockPictureTimerControl : TimerControl
{
    private ITimer _timer;
    protected override ITimer timer
    {
        get { return _timer; }
    }

    protected override void SetStrategy()
    {
        Strategy = new ServerStrategy();
    }

    public void SetTimer(ITimer timer)
    {
        _timer = timer;
    }

    public void SetVisual(UILabel timer)
    {
        labelTimer = timer;
    }

    protected override void ChangeState(bool isNeedTimer, bool isInternetAvailable)
    {
    }

    public override void Dispose()
    {
        StateTimer = null;
        labelTimer = null;
        base.Dispose();
    }

    public override string formatTimer(TimeSpan timeSpan)
    {
        // Shows days, hours and minutes as two-digit fields separated by two spaces, so 1 day, 2
        // hours and 5 minutes reads "01  02  05".
        return String.Format("{0:00}  {1:00}  {2:00}", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
    }
}
