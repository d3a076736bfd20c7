/*
 * Plays short scripts to check the language files, the loading tips and the tutorials. The server
 * is off unless a test asks for it, so a second run on the same data folder depends only on what
 * the first run saved there. Each test gets its own temporary data folder from NewDataDir.
 */
using System.IO;
using Xunit;

// Localization, loading tips and tutorials, run through the player's scenes and commands;
// each screen ends with "--".
public class TimersAlertsTutorialsTests
{
	// One start of the game (ProgramStart), with the stand-in server up when asked.
	static string[] Play(string dataDir, string script, bool server = false)
	{
		return ProgramStart.Play(script, dataDir, server ? new Server.GameServer() : null);
	}

	static string NewDataDir()
	{
		return Directory.CreateTempSubdirectory("tutorials-").FullName;
	}

	[Fact]
	public void LanguageFileIsDownloadedAndTheNextLanguageRelabelsTheScreen()
	{
		string data = NewDataDir();
		// The first run, with the server, downloads the English language file into Localization.
		string store = Play(data, "wait 10\nclick btnMorePackages\nwait 3\nscreen\n", server: true)[0];
		Assert.True(File.Exists(Path.Combine(data, "Localization/Language.en.xml")));
		Assert.Contains("Package MountainLakes/packageText [UILabel] \"Mountain Lakes\"", store);

		// The second run has no server and uses the saved files. Tapping btnNextLang switches to
		// Russian and relabels the buttons, the header and the package name.
		string[] screens = Play(data, "wait 10\nclick btnSettings\nwait 1\nscreen\nclick btnNextLang\nwait 1\nscreen\n");
		Assert.Contains("btnPlay/Label [UILabel] \"Play\"", screens[0]);
		Assert.Contains("header [UILabel] \"Settings\"", screens[0]);
		Assert.Contains("btnPlay/Label [UILabel] \"Играть\"", screens[1]);
		Assert.Contains("header [UILabel] \"Настройки\"", screens[1]);
		Assert.Contains("labelPackageName [UILabel] \"Набор \"Кошачьи клоны\"\"", screens[1]);
		Assert.Contains("labelCurrentLangName [UILabel] \"русский\"", screens[1]);
	}

	[Fact]
	public void LoadingViewShowsATipFromTheTipsFile()
	{
		string screen = Play(NewDataDir(), "screen\n")[0];
		// The pattern accepts any of three tips, because the tip shown can differ from run to run.
		Assert.Matches("tipsLabel \\[UILabel\\] \"Tip of the day: (Tap a piece in the tray|Pieces that fit together|Turn on edges)", screen);
	}

	[Fact]
	public void MenuAndGameTutorialsShowOnceAndATapMarksThemDone()
	{
		string data = NewDataDir();
		// The menu tutorial shows on the first start and is gone once the settings screen is open.
		string[] screens = Play(data, "wait 10\nscreen\nclick btnSettings\nwait 1\nscreen\n");
		Assert.Contains("TutorialCloudView(Clone)/BgCloud/labelMSG [UILabel] \"Choose a picture and tap Play.\"", screens[0]);
		Assert.DoesNotContain("TutorialCloudView", screens[1]);

		// On a second start the menu tutorial does not show again. The game tutorial appears once
		// a puzzle is running, and a tap on btnOverlay closes it and saves tutorial_2 as 1.
		screens = Play(data, "wait 10\nscreen\nclick btnPlay\nwait 1\nclick BtnDoPuzzle\nwait 8\nscreen\nclick btnOverlay\nwait 1\nscreen\n");
		Assert.DoesNotContain("TutorialCloudView", screens[0]);
		Assert.Contains("TutorialBanner2View(Clone)/labelLeftMsgTutorial [UILabel] \"Drag pieces from the tray onto the field.\"", screens[1]);
		Assert.DoesNotContain("TutorialBanner2View", screens[2]);
		Assert.Contains("\"tutorial_2\": 1", File.ReadAllText(Path.Combine(data, "playerprefs.json")));
	}
}
