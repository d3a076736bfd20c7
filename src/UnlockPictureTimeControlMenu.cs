/*
 * Formats unlock timers as total hours and minutes, so 1 day, 2 hours and 5 minutes reads "26:05".
 */
using System;

public class UnlockPictureTimeControlMenu : UnlockPictureTimerControl
{
    public override string formatTimer(TimeSpan timeSpan)
    {
        return String.Format("{0:00}:{1:00}", (int)timeSpan.TotalHours, timeSpan.Minutes);
    }
}
