/*
 * A timer control bound to the shared piggy-bank timer with a server strategy. It can return the
 * icon sprite and text label for the current state.
 */
using Utils.Timer;

public class PiggyTimerControl : TimerControl
{
    protected override ITimer timer
    {
        get { return TimerManager.PiggyBankTimer; }
    }

    protected override void SetStrategy()
    {
        Strategy = new ServerStrategy();
    }

    public UISprite CurrentIconPiggy()
    {
        // Only the no-internet, active and expired states have an icon. Any other state yields
        // null.
        switch (State)
        {
            case TIMER_STATE.NOT_INTERNET:
                return StateNoInternet.GetComponentInChildren<UISprite>();
            case TIMER_STATE.TIMER_ACTIVE:
                return StateTimer.GetComponentInChildren<UISprite>();
            case TIMER_STATE.TIMER_EXPIRED:
                return StateTimerExpired.GetComponentInChildren<UISprite>();
        }
        return null;
    }
    public UILabel CurrentLabelPiggy()
    {
        // When the timer has expired, its text comes from the expired state object.
        if (State == TIMER_STATE.TIMER_EXPIRED)
        {
            return StateTimerExpired.GetComponentInChildren<UILabel>();
        }
        return labelTimer;
    }
}
