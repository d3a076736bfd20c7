using System;
using System.IO;
using Xunit;

// Store banners and content-list fetches, run through the player's scenes and commands against the stand-in
// server; each screen ends with "--", the last element holds the last URL the game opened.
public class StoreMoreJobsTests
{
	// One start of the game after the loading scene (ProgramStart) on a fresh data folder.
	static string[] Play(string script, out string data, bool serverUp = true, double slowFirstList = 0)
	{
		data = Directory.CreateTempSubdirectory("store-more-").FullName;
		return ProgramStart.Play("wait 10\n" + script, data, serverUp ? new Server.GameServer { SlowFirstList = TimeSpan.FromSeconds(slowFirstList) } : null);
	}

	[Fact]
	public void BannerTapOpensItsUrlOrItsPackagePreview()
	{
		// The carousel centres the URL banner first and the package banner after its 6 s turn.
		string[] screens = Play("click btnMorePackages\nwait 3\nclick Banner\nwait 1\nscreen\nwait 6\nclick Banner\nwait 1\nscreen\n", out _);
		Assert.DoesNotContain("PreviewPackageView", screens[0]);
		Assert.Contains("PreviewPackageView(Clone)/Content/labelPackageNameAndCount [UILabel] \"Set «Mountain Lakes»", screens[1]);
		Assert.Equal("OpenURL https://example.org/puzzles", screens[2]);
	}

	[Fact]
	public void TimedOutContentListDoesNotLeaveTheMenuWaitingOnTheNextFetch()
	{
		// The first content list answers too late: the menu opens after the timeout; back from a game the menu
		// fetches again and opens.
		string[] screens = Play("wait 15\nscreen\nclick btnPlay\nwait 2\nclick Mode0\nclick BtnDoPuzzle\nwait 5\nclick btnOverlay\n"
			+ "click btnOpenGameMenu\nwait 1\nclick btnExitToMenu\nwait 15\nscreen\n", out _, slowFirstList: 20);
		Assert.Contains("MainView(Clone)/labelPackageName [UILabel] \"Set \"Cat Clones\"\"", screens[0]);
		Assert.Contains("MainView(Clone)/labelPackageName [UILabel]", screens[1]);
		Assert.DoesNotContain("Puzzle", screens[1]);
	}
}
