/*
 * Drives the whole program through ProgramStart, the way a player would, and checks what it shows
 * and what it writes. Each test makes a Game on its own temporary data folder with no server
 * behind it. It then starts a seeded game, moves pieces with ToCell and Drag or runs command
 * scripts, and reads three things back: the printed screens, the single save file under Saves, and
 * InfoSaves.xml. Screen and Camera map any named object to pixel coordinates through the camera of
 * its layer. ToCell builds on them to turn a field cell into the point a drag must end at.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// Puzzle play, run through the player's scenes and commands, mostly on a 4x3 picture (mode 0).
public class PuzzleJobsTests
{
	// One start of the program (ProgramStart) on a fresh data folder, with no server;
	// ToCell drags a piece to a field cell as a finger would.
	class Game : ProgramStart
	{
		/// <summary>
		/// Each Game gets a new temporary folder, so no save from an earlier test is picked up. The
		/// base port of 0 sends the game to a free port where nothing listens.
		/// </summary>
		public Game() : base(Directory.CreateTempSubdirectory("puzzle-").FullName)
		{
		}

		// Starts a new game (mode 0 unless asked, with rotation if asked) on the menu's picture with the given seed for its cut, past the tutorial banner.
		public void NewGame(int seed, bool rotation = false, int mode = 0)
		{
			// The waits let each scene load before its buttons are clicked. The mode number picks
			// the Mode button, and BtnOnRotation is clicked only when asked.
			Run("wait 10\nclick btnPlay\nwait 2\nclick Mode" + mode + (rotation ? "\nclick BtnOnRotation" : ""));
			// The fresh copy's Random is seeded after the mode is chosen and before BtnDoPuzzle
			// starts the game, so the cut made on starting depends on the seed alone. Seeding the
			// test's own UnityEngine.Random would leave this start's copy untouched.
			Static(typeof(UnityEngine.Random), "InitState", seed);
			// The btnOverlay click takes the tutorial banner away so later drags reach the pieces.
			Run("click BtnDoPuzzle\nwait 5\nclick btnOverlay");
		}

		// Drags the piece to the field cell (x, y) as a finger would: a piece in the tray is first scrolled into view and lifted.
		public void ToCell(string piece, int x, int y)
		{
			// Screen y counts up from the bottom, so a piece lower than 200 pixels is taken to be
			// in the tray and must be lifted before it can be placed.
			if (Screen(piece).y < 200f)
			{
				float sx = Screen(piece).x;
				// Only pieces within 100 to 1180 of the 1280-wide view take a touch. A visible
				// piece is dragged sideways by 640 - sx, which scrolls the tray by that much. For
				// example, sx = 1400 gives a drag of -760, which brings the wanted piece to the
				// middle.
				if (sx < 100f || sx > 1180f)
					Drag(InTrayView(), 640f - sx, 0f);
				// Dragging straight up by 300 lifts the piece out of the tray, whereas a sideways
				// drag would only scroll it.
				Drag(piece, 0f, 300f);
			}
			// The Vector2 is made from this start's own assemblies so that the reflective call
			// below finds a matching parameter type. The test's own Vector2 belongs to another
			// load context.
			object cell = Activator.CreateInstance(Fresh(typeof(Vector2)), (float)x, (float)y);
			// The method takes the Vector2 by ref, so the lookup uses MakeByRefType. The returned
			// value is used as the cell's position in world space.
			object world = Fresh(typeof(PuzzleGrid)).GetMethod("WorldPositionToGridPosition", new[] { cell.GetType().MakeByRefType() }).Invoke(null, new[] { cell });
			// The world point is projected through the camera of the piece's own layer, giving the
			// pixel the drag must end at.
			dynamic to = Camera(piece).WorldToScreenPoint((dynamic)Activator.CreateInstance(Fresh(typeof(Vector3)), ((dynamic)world).x, ((dynamic)world).y, 0f));
			Vector3 from = Screen(piece);
			// Drags are relative, so the distance is the target pixel minus the piece's current
			// pixel.
			Drag(piece, (float)to.x - from.x, (float)to.y - from.y);
		}

		// Puts every piece of the 4x3 picture on its cell, so the last merge finishes the game.
		public void Finish()
		{
			// Each of the twelve ids appears once and goes to cell (id % 4, id / 4); id 9, for
			// example, goes to (1, 2). Pieces 5 and 6 come last.
			foreach (int id in new[] { 0, 1, 2, 3, 4, 7, 8, 9, 10, 11, 5, 6 })
				ToCell("piece_" + id, id % 4, id / 4);
		}

		// A piece that shows in the tray: those scrolled out of its view take no touch, as on a phone.
		string InTrayView()
		{
			// The children of Tray/Grid are the tray's pieces, taken here in child order.
			dynamic grid = ((dynamic)Static(typeof(Commands), "Find", "Tray/Grid")).transform;
			for (int i = 0; ; ++i)
				if (Math.Abs(Screen("Tray/Grid/" + grid.GetChild(i).name).x - 640f) < 540f)
					return "Tray/Grid/" + grid.GetChild(i).name;
		}

		public void Drag(string piece, float dx, float dy)
		{
			// InvariantCulture writes the offsets with a dot as the decimal mark, whatever the
			// machine's culture is.
			Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2}", piece, dx, dy));
		}

		dynamic Camera(string name)
		{
			dynamic go = Static(typeof(Commands), "Find", name);
			// The layer is cast to int so that the reflective Invoke passes the int that
			// FindCameraForLayer in this start's NGUITools takes.
			return Fresh(typeof(NGUITools)).GetMethod("FindCameraForLayer").Invoke(null, new object[] { (int)go.layer });
		}

		public Vector3 Screen(string name)
		{
			dynamic go = Static(typeof(Commands), "Find", name);
			dynamic p = Camera(name).WorldToScreenPoint(go.transform.position);
			// The dynamic point from the fresh assemblies is copied into the test's own Vector3,
			// dropping z, so callers can do arithmetic on it directly.
			return new Vector3(p.x, p.y, 0f);
		}

		public string Save()
		{
			// Single requires exactly one save file in the folder and throws if there are none or
			// several.
			return File.ReadAllText(Directory.GetFiles(Path.Combine(Data, "Saves"), "*.save_v2").Single());
		}

		// How many pieces the saved game has in the container (0 field, 1 tray, 2 filtered out).
		public int InContainer(int container)
		{
			// Splitting at "},{" puts each piece on a line of its own, so counting lines that hold
			// the container value counts pieces. The trailing comma keeps container 1 from
			// matching 10.
			return Count(Save().Replace("},{", "}\n{"), "\"container\":" + container + ",");
		}

		// A piece of the saved game as "container x,y rotation", its cell rounded.
		public string Piece(int id)
		{
			// The piece is taken by its place in the pieces array, so id n is read as the n-th
			// entry.
			var p = System.Text.Json.JsonDocument.Parse(Save()).RootElement.GetProperty("pieces")[id];
			var pos = p.GetProperty("position");
			// The result is container, rounded cell and rotation. A field piece on cell (3, 1)
			// turned by 270 degrees, for example, reads "0 3,1 270".
			return p.GetProperty("container").GetInt32() + " " + Math.Round(pos.GetProperty("x").GetDouble()) + "," + Math.Round(pos.GetProperty("y").GetDouble()) + " " + p.GetProperty("rotation").GetInt32();
		}
	}

	static int Count(string text, string part)
	{
		// This counts lines that contain the part, not how often the part occurs.
		return text.Split('\n').Count(line => line.Contains(part));
	}

	[Fact]
	public void ANewGameCutsThePictureIntoTheModesPiecesInTheTrayAndTheSameSeedGivesTheSameCut()
	{
		// Two separate starts, each with fresh statics and its own data folder, are compared.
		var first = new Game();
		first.NewGame(5);
		string screen = first.Run("screen")[0];
		string save = first.Save();
		var second = new Game();
		second.NewGame(5);

		Assert.Contains("Tray/Grid/piece_", screen);
		Assert.DoesNotContain("Field/Pieces/piece_", screen);
		// The save records the 4x3 grid.
		Assert.Contains("\"x\":4,\"y\":3", save);
		// All twelve pieces start either in the tray or filtered out of it, with none on the
		// field.
		Assert.Equal(12, first.InContainer(1) + first.InContainer(2));
		// The same seed gives the same screen and the same save text in a second start.
		Assert.Equal(screen, second.Run("screen")[0]);
		Assert.Equal(save, second.Save());
	}

	[Fact]
	public void PiecesDraggedToTheBoardSnapMergeWithNeighboursLockAtSixAndGoBackOverTheTray()
	{
		var g = new Game();
		g.NewGame(5);
		// An upward drag of 90 is too short to lift the piece, so it stays in the tray.
		g.Drag("piece_4", 0f, 90f);
		Assert.Contains("Tray/Grid/piece_4 [", g.Run("screen")[0]);
		// An upward drag of 330 lifts piece 3 and drops it on the field, at cell (0, 1).
		g.Drag("piece_3", 0f, 330f);
		Assert.Contains("{\"id\":3,\"container\":0,\"position\":{\"x\":0.0,\"y\":1.0}", g.Save());
		g.ToCell("piece_3", 3, 0);
		g.ToCell("piece_7", 3, 1);
		// After pieces 3 and 7 join, progress is 2 of 12, which is 0.16666667.
		Assert.Contains("<progress>0.16666667</progress>", File.ReadAllText(Path.Combine(g.Data, "InfoSaves.xml")));
		g.ToCell("piece_0", 0, 0);
		g.ToCell("piece_1", 1, 0);
		g.ToCell("piece_2", 2, 0);
		g.ToCell("piece_4", 0, 1);
		// Pieces 0, 1, 2, 3, 4 and 7 now form a six-piece group. Dragging piece 0 does not move
		// it, which the save check below confirms.
		g.Drag("piece_0", 300f, 300f);
		string screen = g.Run("screen")[0];
		// The screen lists each field piece on three lines, so the line count is divided by 3 to
		// give six pieces.
		Assert.Equal(6, Count(screen, "Field/Pieces/piece_") / 3);
		// Six placed pieces of twelve give progress 0.5.
		Assert.Contains("<progress>0.5</progress>", File.ReadAllText(Path.Combine(g.Data, "InfoSaves.xml")));
		Assert.Contains("{\"id\":0,\"container\":0,\"position\":{\"x\":0.0,\"y\":0.0}", g.Save());
	}

	[Fact]
	public void InRotationModeATapTurnsAGroupByNinetyDegreesAndItSnapsAgain()
	{
		var g = new Game();
		g.NewGame(5, true);
		g.ToCell("piece_3", 3, 1);
		g.ToCell("piece_7", 2, 1);
		// With seed 5 both placed pieces are turned by 270 degrees.
		Assert.Equal("0 3,1 270", g.Piece(3));
		Assert.Equal("0 2,1 270", g.Piece(7));
		g.Run("click piece_3\nwait 1");
		// A tap turns the group about piece 3 on cell (3, 1). Piece 7's offset (-1, 0) becomes (0,
		// 1), which puts it on (3, 2) with rotation 0.
		Assert.Equal("0 3,1 0", g.Piece(3));
		Assert.Equal("0 3,2 0", g.Piece(7));
		g.Run("click piece_3\nwait 1");
		// A second tap turns the offset (0, 1) into (1, 0), so piece 7 ends on (4, 1) with
		// rotation 90.
		Assert.Equal("0 4,1 90", g.Piece(7));
	}

	[Fact]
	public void TheLastMergeFinishesThePuzzleShowsTheTimeAndQuitGoesToTheMenuWhereTheModeIsComplete()
	{
		var g = new Game();
		g.NewGame(5);
		g.Finish();
		string[] screens = g.Run("wait 1\nscreen\nclick btnQuit\nwait 5\nclick btnCancel\nwait 1\nclick btnPlay\nwait 2\nscreen");
		Assert.Matches("CongratulationsView\\(Clone\\)/Window/TimerLabel \\[UILabel\\] \"00:[0-5][0-9]\"", screens[0]);
		Assert.DoesNotContain("TimerLabel [UILabel] \"00:00\"", screens[0]);
		Assert.Contains("<completed>true</completed>", File.ReadAllText(Path.Combine(g.Data, "InfoSaves.xml")));
		Assert.Contains("MainView(Clone)/btnPlay [", screens[1]);
		// Only Mode0, the mode that was played, shows the complete icon.
		Assert.Contains("DifficultySection/Mode0/Complete [UISprite] icon_complete", screens[1]);
		Assert.DoesNotContain("DifficultySection/Mode1/Complete [", screens[1]);
	}

	[Fact]
	public void LeavingMidGameAndStartingThePictureAgainContinuesWithThePiecesAndGroupsWhereTheyWere()
	{
		var g = new Game();
		g.NewGame(5);
		g.ToCell("piece_3", 3, 0);
		g.ToCell("piece_7", 3, 1);
		g.ToCell("piece_0", 0, 0);
		// The seed value is cut out of the save text so it can be compared after the game is
		// reopened.
		string seed = g.Save().Split("\"seed\":")[1].Split(',')[0];
		// The game is left through the game menu and the same picture and mode are started again.
		string[] screens = g.Run("click btnOpenGameMenu\nwait 1\nclick btnExitToMenu\nwait 5\nscreen\nclick btnPlay\nwait 2\nclick Mode0\nclick BtnDoPuzzle\nwait 5\nscreen");
		Assert.Contains("MainView(Clone)/btnPlay [", screens[0]);
		Assert.Contains("Field/Pieces/piece_0 [", screens[1]);
		Assert.Contains("Field/Pieces/piece_3 [", screens[1]);
		Assert.Contains("Field/Pieces/piece_7 [", screens[1]);
		// Only the three placed pieces are back on the field.
		Assert.Equal(3, Count(screens[1], "Field/Pieces/piece_") / 3);
		Assert.Equal("0 0,0 0|0 3,0 0|0 3,1 0", g.Piece(0) + "|" + g.Piece(3) + "|" + g.Piece(7));
		// An unchanged seed shows that the saved game was continued rather than cut afresh.
		Assert.Contains("\"seed\":" + seed + ",", g.Save());
		Assert.Contains("<progress>0.16666667</progress>", File.ReadAllText(Path.Combine(g.Data, "InfoSaves.xml")));
	}

	[Fact]
	public void TheFieldLocksAndTheGameMenuPutsOutAndFindsPiecesFiltersEdgesShowsTheGhostPictureAndItsSettingsRestart()
	{
		var g = new Game();
		// Mode 3 gives a 60-piece game.
		g.NewGame(5, false, 3);
		string[] locking = g.Run("screen\nclick btnLockField\nwait 1\nscreen");
		// The button reads "Unlock field" at first and "Lock field" after one click.
		Assert.Contains("btnLockField/Label [UILabel] \"Unlock field\"", locking[0]);
		Assert.Contains("btnLockField/Label [UILabel] \"Lock field\"", locking[1]);
		g.Run("click btnOpenGameMenu\nwait 1\nclick btnPutOutPieces\nwait 2");
		Assert.Equal(60, g.InContainer(0));
		g.Run("click btnToTrayPieces\nwait 2");
		Assert.Equal(60, g.InContainer(1));
		string[] screens = g.Run("click btnCornerPieces\nwait 1\nscreen\nclick btnPictures\nwait 1\nscreen\nclick btnOpenSettings\nwait 1\nclick stickingPieceToggle\nwait 1\nscreen");
		// Filtering to edges leaves 28 of the 60 pieces, as on a 10 by 6 grid, and puts 32 in
		// container 2.
		Assert.Equal(32, g.InContainer(2));
		Assert.Contains("Bubble/Label [UILabel] \"Only the edge pieces are shown.\"", screens[0]);
		Assert.DoesNotContain("FieldArea/Hint [", screens[0]);
		Assert.Contains("FieldArea/Hint [", screens[1]);
		// The hintVisible flag in the save follows the ghost picture shown by btnPictures.
		Assert.Contains("\"hintVisible\":true", g.Save());
		Assert.Contains("stickingPieceToggle/Checked [UISprite] sticking_off", screens[2]);
		g.Run("click btnRestartGame\nwait 5");
		Assert.Equal(0, g.InContainer(0));
		// After the restart nothing is on the field, and the tray holds the 28 edge pieces, so the
		// filter outlasts the restart.
		Assert.Equal(28, g.InContainer(1));
	}

	[Fact]
	public void TheTimerTicksTheProgressBarFollowsPlacedPiecesAndTheMenuShowsTheModesProgress()
	{
		var g = new Game();
		g.NewGame(5);
		string[] start = g.Run("wait 1\nscreen\nwait 3\nscreen");
		g.ToCell("piece_3", 3, 0);
		g.ToCell("piece_7", 3, 1);
		string[] screens = g.Run("wait 1\nscreen\nclick btnOpenGameMenu\nwait 1\nclick btnExitToMenu\nwait 5\nclick btnPlay\nwait 2\nscreen");
		string timer = "Toolbar/GameTimer [UILabel] \"00 : ";
		Assert.Contains(timer, start[0]);
		// The two digits after the timer prefix differ between screens taken 3 seconds apart.
		Assert.NotEqual(start[0].Split(timer)[1].Substring(0, 2), start[1].Split(timer)[1].Substring(0, 2));
		// Two placed pieces of twelve draw the bar at 0.17 of its width.
		Assert.Contains("GameProgress/ProgressBar/Foreground [UISprite] - drawn 0.17x1", screens[0]);
		Assert.Contains("DifficultySection/Mode0/Progress/Foreground [UISprite] progress drawn 0.17x1", screens[1]);
	}

	[Fact]
	public void WhilePausedTheGameStandsStillAndAfterResumeItGoesOn()
	{
		var g = new Game();
		g.NewGame(5);
		string[] screens = g.Run("wait 1\nscreen\npause\nwait 10\nscreen\nresume\nwait 2\nscreen");
		string timer = "Toolbar/GameTimer [UILabel] \"00 : ";
		string before = screens[0].Split(timer)[1].Substring(0, 2);
		// The timer digits do not change over 10 seconds of pause.
		Assert.Equal(before, screens[1].Split(timer)[1].Substring(0, 2));
		// The digits move again within 2 seconds of resuming.
		Assert.NotEqual(before, screens[2].Split(timer)[1].Substring(0, 2));
		// No pause view is shown, either while paused or after resuming.
		Assert.DoesNotContain("GamePausedView", screens[1] + screens[2]);
		g.ToCell("piece_3", 3, 0);
		// After resuming, a piece can still be placed on its cell.
		Assert.Equal("0 3,0 0", g.Piece(3));
	}

	// The magnets of PuzzlePowerupHelper have no caller in the game, so only the trays are tried here.
	[Fact]
	public void TheTrayButtonClosesAndOpensThePieceTrayAndThePowerUpButtonOpensAndClosesThePowerUps()
	{
		var g = new Game();
		g.NewGame(5);
		float tray = g.Screen("ScrollMask").y, powerUps = g.Screen("PowerUpTray").y;
		g.Run("click btnReduce\nwait 1");
		// The first btnReduce click lowers the tray by 200 pixels, within one pixel. The second
		// click brings it back.
		Assert.Equal(tray - 200f, g.Screen("ScrollMask").y, 1f);
		g.Run("click btnReduce\nwait 1");
		Assert.Equal(tray, g.Screen("ScrollMask").y, 1f);
		g.Run("click btnPowerUp\nwait 1");
		// The power-up tray rises by more than 100 pixels when opened, and closing it returns it
		// to where it started.
		Assert.True(g.Screen("PowerUpTray").y > powerUps + 100f);
		g.Run("click btnPowerUp\nwait 1");
		Assert.Equal(powerUps, g.Screen("PowerUpTray").y, 1f);
	}

	[Fact]
	public void ASidewaysDragInTheTrayScrollsTheTrayInsteadOfLiftingThePiece()
	{
		var g = new Game();
		g.NewGame(5);
		float x = g.Screen("piece_1").x;
		g.Drag("piece_1", -400f, 0f);
		Assert.Contains("Tray/Grid/piece_1 [", g.Run("screen")[0]);
		// A tray piece is saved in container 1 at -10000,-10000.
		Assert.Equal("1 -10000,-10000 0", g.Piece(1));
		// The piece moved left by more than 200 of the 400 dragged pixels, so the tray scrolled
		// instead.
		Assert.True(g.Screen("piece_1").x < x - 200f);
	}

	[Fact]
	public void APieceDroppedRightOnItsCellLocksTheSixPieceGroupItCompletes()
	{
		var g = new Game();
		g.NewGame(5);
		// Piece 0 is placed last and completes the six-piece group.
		foreach (int id in new[] { 3, 7, 1, 2, 4, 0 })
			g.ToCell("piece_" + id, id % 4, id / 4);
		g.Drag("piece_0", 300f, 300f);
		// Once the group is locked, piece 0 stays on its cell despite the drag.
		Assert.Equal("0 0,0 0", g.Piece(0));
	}

	[Fact]
	public void ASinglePieceFromTheBoardDroppedOverTheTrayGoesBackToItAlsoWhenTheTrayIsScrolled()
	{
		var g = new Game();
		g.NewGame(5);
		g.ToCell("piece_3", 3, 0);
		Vector3 p = g.Screen("piece_3");
		// The drag ends at pixel (1100, 100), which is over the tray, and the piece goes back into
		// it.
		g.Drag("piece_3", 1100f - p.x, 100f - p.y);
		Assert.Equal("1 -10000,-10000 0", g.Piece(3));
		g.ToCell("piece_7", 3, 1);
		// A sideways drag on piece_4 scrolls the tray before the second return, so that case is
		// covered as well.
		g.Drag("piece_4", -400f, 0f);
		p = g.Screen("piece_7");
		g.Drag("piece_7", 1100f - p.x, 100f - p.y);
		Assert.Equal("1 -10000,-10000 0", g.Piece(7));
	}

	[Fact]
	public void ThePreviewsCloseButtonClosesThePreview()
	{
		var g = new Game();
		g.NewGame(5);
		string[] screens = g.Run("click btnPreview\nwait 2\nscreen\nclick SizePrevWin/btnClose\nwait 2\nscreen");
		Assert.Contains("SizePrevWin/btnClose [", screens[0]);
		Assert.DoesNotContain("SizePrevWin/btnClose [", screens[1]);
	}

	[Fact]
	public void ABigFieldStartedWithThePiecesOutOfTheTraySetsThemUpWithoutException()
	{
		// Console.Error is captured in a StringWriter so that a logged stack trace can be
		// searched. It is restored in finally, so later tests write to the real stream again.
		TextWriter before = Console.Error;
		var log = new StringWriter();
		Console.SetError(log);
		try
		{
			// disableUseTrayToggle starts the 60-piece game with its pieces out of the tray.
			new Game().Run("wait 10\nclick btnPlay\nwait 2\nclick Mode3\nclick disableUseTrayToggle\nclick BtnDoPuzzle\nwait 5");
		}
		finally
		{
			Console.SetError(before);
		}
		Assert.DoesNotContain("at Draggable.ResizeCollider", log.ToString());
	}

	[Fact]
	public void OnceTheSpecialOfferHasBeenShownAResumeStaysInTheGame()
	{
		string data = Directory.CreateTempSubdirectory("puzzle-offer-").FullName;
		ProgramStart.Play("wait 10\n", data, new Server.GameServer());
		string offers = Path.Combine(data, "content/specialOffer/savesOffers.xml");
		// Setting numberShow to 1 marks the special offer as already shown once.
		File.WriteAllText(offers, File.ReadAllText(offers).Replace("<numberShow>0<", "<numberShow>1<"));
		string screen = ProgramStart.Play("wait 10\nclick btnPlay\nwait 2\nclick BtnDoPuzzle\nwait 5\npause\nwait 1\nresume\nwait 3\nscreen\n", data, new Server.GameServer())[0];
		// After pause and resume the game's timer is still on screen.
		Assert.Contains("Toolbar/GameTimer", screen);
	}

	[Fact]
	public void OnABigFieldTheSliderZoomsTheBoardAndTrackballPanAndAPieceLandsOnTheCellUnderTheFinger()
	{
		var g = new Game();
		g.NewGame(5, false, 3);
		string screen = g.Run("click btnLockField\nwait 1\ndrag Slider 0 -150\nwait 1\nscreen")[0];
		// After the slider drag, the field is drawn through GameCamera at twice its size.
		Assert.Contains("Field/FieldArea [UIWidget] 1280x520 through GameCamera at 640,560 x2", screen);
		Vector3 field = g.Screen("FieldArea");
		g.Drag("Board", 0f, -100f);
		g.Drag("Trackball/dragged", -50f, 0f);
		// Dragging the board and then the trackball each move the field by more than 50 pixels.
		Assert.True(g.Screen("FieldArea").y < field.y - 50f);
		Assert.True(g.Screen("FieldArea").x < field.x - 50f);
		g.ToCell("piece_29", 9, 2);
		// Even while zoomed and panned, the piece lands on the cell it was dragged to.
		Assert.Equal("0 9,2 0", g.Piece(29));
	}

	[Fact]
	public void AfterTheFirstFinishedGameTheMenuAsksForANicknameUntilOneIsSaved()
	{
		var g = new Game();
		g.NewGame(5);
		g.Finish();
		// The nickname popup is shown after the first finish. It stays open while btnSave is
		// clicked with no name, and closes once "Tester" is typed and saved.
		string[] screens = g.Run("click btnQuit\nwait 5\nscreen\nclick btnSave\nwait 1\nscreen\ntype PopUpNickNameView(Clone) Tester\nclick btnSave\nwait 2\nscreen\nclick btnPlay\nwait 2\nclick Mode0");
		// The same seed before the second game gives the same cut as the first game had.
		g.Static(typeof(UnityEngine.Random), "InitState", 5);
		g.Run("click BtnDoPuzzle\nwait 5");
		g.Finish();
		string menu = g.Run("click btnQuit\nwait 5\nscreen")[0];
		Assert.Contains("PopUpNickNameView(Clone)/WindowAndroid/labelTitle [UILabel] \"Choose your nickname\"", screens[0]);
		Assert.Contains("PopUpNickNameView(Clone)/WindowAndroid/inputField/Label [UILabel] \"Your nickname\"", screens[1]);
		Assert.DoesNotContain("PopUpNickNameView", screens[2]);
		// The saved nickname is written to playerprefs.json.
		Assert.Contains("\"user_nickname\": \"Tester\"", File.ReadAllText(Path.Combine(g.Data, "playerprefs.json")));
		Assert.Contains("MainView(Clone)/btnPlay [", menu);
		// After the second finish, the menu shows no nickname popup.
		Assert.DoesNotContain("PopUpNickNameView", menu);
	}

	[Fact]
	public void OnASmallFieldTheFindPiecesButtonIsOffSoATapOnItLeavesTheLiftedPieces()
	{
		var g = new Game();
		g.NewGame(5);
		g.ToCell("piece_3", 3, 0);
		g.Run("click btnOpenGameMenu\nwait 1\nclick btnToTrayPieces\nwait 2");
		// On the 4x3 field, btnToTrayPieces leaves the placed piece on its cell.
		Assert.Equal("0 3,0 0", g.Piece(3));
	}
}
