/*
 * Timer control with a local strategy that shows days, hours and minutes, two digits each: 1 day 5
 * h 7 min gives "01  05  07".
 */
using Utils.Timer;

public class SpecialMiniGameTimerControl : TimerControl
{
	protected override void SetStrategy()
	{
		this.Strategy = new LocalStrategy();
	}

	protected override void ChangeState(bool isNeedTimer, bool isInternetAvailable)
	{
		this.StateTimer.SetActive(isNeedTimer);
	}

	public override string formatTimer(System.TimeSpan timeSpan)
	{
		return string.Format("{0:00}  {1:00}  {2:00}", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
	}
}
