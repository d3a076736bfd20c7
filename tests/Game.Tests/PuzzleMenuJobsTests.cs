/*
 * Tests the in-game menu, the preview, the field lock and the background setting by driving the
 * whole program through ProgramStart. Each Game starts a seeded game in its constructor on a new
 * data folder, and Save reads the single save file back. The tests then click through command
 * scripts and check the printed screens, the save text and Content_v2.xml.
 */
using System.IO;
using System.Linq;
using Xunit;

// The in-game menu, preview and settings, run through the player's scenes and commands.
public class PuzzleMenuJobsTests
{
	// One start of the program (ProgramStart) on a fresh data folder, with no server.
	class Game : ProgramStart
	{
		// Starts a new game of the given mode on the menu's picture, cut with the given seed, past the tutorial banner.
		public Game(int seed, int mode = 0) : base(Directory.CreateTempSubdirectory("game-menu-").FullName)
		{
			Run("wait 10\nclick btnPlay\nwait 2\nclick Mode" + mode);
			// Seeding between choosing the mode and clicking BtnDoPuzzle makes the cut depend only
			// on the seed.
			Static(typeof(UnityEngine.Random), "InitState", seed);
			Run("click BtnDoPuzzle\nwait 5\nclick btnOverlay");
		}

		public string Save()
		{
			return File.ReadAllText(Directory.GetFiles(Path.Combine(Data, "Saves"), "*.save_v2").Single());
		}
	}

	[Fact]
	public void TheGameMenuFiltersEdgesTogglesTheGhostPictureOpensSettingsAndExitsToTheMenu()
	{
		var g = new Game(5);
		string[] screens = g.Run("click btnOpenGameMenu\nwait 1\nscreen\nclick btnCornerPieces\nwait 1\nscreen\nclick btnPictures\nwait 1");
		Assert.Contains("GameMenu(Clone)/menuHolder/gameButtonsTable/btnCornerPieces [", screens[0]);
		// Piece 5 is not shown in the tray while the game menu is open.
		Assert.DoesNotContain("Tray/Grid/piece_5 [", screens[0]);
		Assert.Contains("AssemblePage/Bubble/Label [UILabel] \"All pieces are shown.\"", screens[1]);
		// The first btnCornerPieces click here turns the filter off, as the bubble shows, and the
		// hint has just been turned on.
		Assert.Contains("\"filterEnabled\":false,\"hintVisible\":true", g.Save());
		screens = g.Run("screen\nclick btnPictures\nwait 1\nscreen\nclick btnOpenSettings\nwait 2\nscreen\nclick closeButton\nwait 2\nclick btnExitToMenu\nwait 6\nscreen");
		Assert.Contains("Field/FieldArea/Hint [", screens[0]);
		// A second btnPictures click hides the ghost picture again, and the save follows with
		// hintVisible false.
		Assert.DoesNotContain("Field/FieldArea/Hint [", screens[1]);
		Assert.Contains("\"hintVisible\":false", g.Save());
		Assert.Contains("SettingsView(Clone)/viewHolder/stickingPieceRegion/stickingPieceToggle [", screens[2]);
		Assert.Contains("MainView(Clone)/btnPlay [", screens[3]);
	}

	[Fact]
	public void ThePreviewOpensAndClosesAndOnABigFieldTheFieldLockToggles()
	{
		var g = new Game(5, 3);
		string[] screens = g.Run("screen\nclick btnPreview\nwait 2\nscreen\nclick btnPreview\nwait 2\nscreen\nclick btnLockField\nwait 1\nscreen");
		Assert.DoesNotContain("SizePrevWin/WindowChange [", screens[0]);
		Assert.Contains("btnLockField/Label [UILabel] \"Unlock field\"", screens[0]);
		Assert.Contains("SizePrevWin/WindowChange [UITexture] - 529x100", screens[1]);
		Assert.Contains("SizePrevWin/btnClose [UISprite] btn_close", screens[1]);
		Assert.DoesNotContain("SizePrevWin/WindowChange [", screens[2]);
		Assert.Contains("btnLockField/Label [UILabel] \"Lock field\"", screens[3]);
		Assert.Contains("AssemblePage/Bubble/Label [UILabel] \"The field is unlocked.\"", screens[3]);
	}

	[Fact]
	public void TheSettingsChangeTheFieldsBackground()
	{
		var g = new Game(5);
		// The pattern matches the rest of a background entry in Content_v2.xml, from its name up
		// to an IsActive value of true. It is prefixed with a name below to find which background
		// is active.
		string active = "</Name>\\s*<FileName>[^<]*</FileName>\\s*<Url>[^<]*</Url>\\s*<CoverUrl>[^<]*</CoverUrl>\\s*<Version>\\d+</Version>\\s*<IsActive>true<";
		string content = Path.Combine(g.Data, "Content_v2.xml");
		string[] screens = g.Run("click btnOpenGameMenu\nwait 1\nclick btnOpenSettings\nwait 2\nclick btnOpenBackgroundMenu\nwait 1\nscreen");
		Assert.Matches("<Name>Background_1" + active, File.ReadAllText(content));
		// The background menu shows two background elements, and only one of them has a border.
		Assert.Equal(2, screens[0].Split('\n').Count(l => l.StartsWith("UI Root/SettingsView(Clone)/background/grid/BackgroundElement(Clone) [UITexture]")));
		Assert.Single(screens[0].Split('\n'), l => l.StartsWith("UI Root/SettingsView(Clone)/background/grid/BackgroundElement(Clone)/border ["));
		g.Run("click BackgroundElement(Clone)\nwait 2");
		// After the click, Background_2 is the active background in the content file.
		Assert.Matches("<Name>Background_2" + active, File.ReadAllText(content));
	}
}
