using System;
using System.IO;
using Xunit;

// Album and piggy bank timers and the image of the day, through the player's scenes and commands; each screen ends with "--".
public class TimerJobsTests
{
	// One start of the game (ProgramStart) on a fresh data folder holding the given settings, with the stand-in server up when asked.
	static string[] Play(string prefsJson, string script, bool server, Action sleep = null)
	{
		string data = Directory.CreateTempSubdirectory("timers-").FullName;
		File.WriteAllText(Path.Combine(data, "playerprefs.json"), prefsJson);
		return ProgramStart.Play(script, data, server ? new Server.GameServer() : null, sleep);
	}

	[Fact]
	public void IotdSetShowsTodaysPictureAndTheTimeToMidnight()
	{
		DateTime before = DateTime.Now;
		string screen = Play("{}", "wait 10\nclick btnBack\nwait 2\nclick btnIotd\nwait 8\nscreen\n", true)[0];
		Assert.Contains("IOTDPageItem(Clone)/Description [UILabel] \"Day " + DateTime.Now.Day + "\"", screen);
		Assert.Matches("IOTDPageItem\\(Clone\\)/TimerControl/StateTimer/labelTimer \\[UILabel\\] \"(" + Left(before) + "|" + Left(DateTime.Now) + ")", screen);
	}

	// What TimerControl shows for the time left to midnight: hours and minutes, or minutes and seconds in the last hour.
	static string Left(DateTime now)
	{
		TimeSpan left = now.Date.AddDays(1) - now;
		return left.Hours != 0 ? string.Format("{0:00} {1:00}", left.Hours, left.Minutes) : string.Format("{0:00} ", left.Minutes);
	}

	[Fact]
	public void AlbumTimersCountDownFromTheSavedExpiry()
	{
		string end = DateTime.Now.AddHours(2).ToString();
		string screen = Play("{\"date_unblocked\": \"" + end + "\", \"date_last_shake_piggy_bank\": \"" + end + "\"}", "wait 10\nclick btnBack\nwait 2\nscreen\n", true)[0];
		Assert.Contains("btnIotd/_timer/StateTimer/labelTimer [UILabel] \"01 59\"", screen);
		Assert.Contains("btnPiggyBank/TimerControl/StateTimer/labelTimer [UILabel] \"01 59\"", screen);
		Assert.DoesNotContain("StateTimerExpired", screen);
	}

	[Fact]
	public void WithoutTheServerThePiggyBankTimerShowsNoInternet()
	{
		string screen = Play("{}", "wait 10\nclick btnBack\nwait 2\nscreen\n", false)[0];
		Assert.Contains("btnPiggyBank/TimerControl/StateNoInternet [UISprite] piggy_no_internet", screen);
		Assert.DoesNotContain("btnPiggyBank/TimerControl/StateTimer", screen);
	}

	[Fact]
	public void ThePiggyBankTimerTurnsToExpiredWhenTheRealClockPassesTheSavedExpiry()
	{
		DateTime end = DateTime.Now.AddSeconds(15);
		string[] screens = Play("{\"date_last_shake_piggy_bank\": \"" + end + "\"}", "wait 10\nclick btnBack\nwait 2\nscreen\n# sleep\nwait 1\nscreen\n", true,
			() => System.Threading.Thread.Sleep(end.AddSeconds(2) - DateTime.Now));
		Assert.Contains("btnPiggyBank/TimerControl/StateTimer/labelTimer [UILabel] \"00 ", screens[0]);
		Assert.DoesNotContain("btnPiggyBank/TimerControl/StateTimerExpired", screens[0]);
		Assert.Contains("btnPiggyBank/TimerControl/StateTimerExpired/Label [UILabel] \"Shake me!\"", screens[1]);
		Assert.DoesNotContain("btnPiggyBank/TimerControl/StateTimer/", screens[1]);
	}

	[Fact]
	public void ATapOnTheExpiredPiggyBankShakesItIntoAnElevenHourCountdown()
	{
		string screen = Play("{}", "wait 10\nclick btnBack\nwait 2\nclick btnPiggyBank\nwait 1\nscreen\n", true)[0];
		Assert.Contains("btnPiggyBank/TimerControl/StateTimer/labelTimer [UILabel] \"10 59\"", screen);
		Assert.DoesNotContain("StateTimerExpired/Label", screen);
	}
}
