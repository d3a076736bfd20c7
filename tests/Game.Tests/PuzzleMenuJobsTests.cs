using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using Xunit;

// Issue 11's jobs 6-10 (game menu, timer and progress, pause, power-ups, a sideways drag in the tray), run through the
// player's scenes and commands on a 4x3 picture (mode 0).
public class PuzzleMenuJobsTests
{
	// One start of the program with its own copy of the game's assemblies (the game keeps state in statics).
	class Game : AssemblyLoadContext
	{
		static readonly string[] Fresh = { "Player", "Game", "UnityEngine", "NGUI", "Plugins" };
		readonly Assembly player, engine, game, ngui;
		readonly object commands;
		readonly StringWriter output = new StringWriter();
		public readonly string Data = Directory.CreateTempSubdirectory("J11b-").FullName;

		// Starts a new game of mode 0 on the menu's picture, cut with the given seed, past the tutorial banner.
		public Game(int seed)
		{
			Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", Resources());
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Data);
			player = LoadFromAssemblyName(typeof(Scenes).Assembly.GetName());
			engine = LoadFromAssemblyName(typeof(Host).Assembly.GetName());
			game = LoadFromAssemblyName(typeof(Puzzle).Assembly.GetName());
			ngui = LoadFromAssemblyName(typeof(UIDriver).Assembly.GetName());
			Static(engine, typeof(Host), "Reset");
			Static(player, typeof(Scenes), "Register");
			Static(player, typeof(Scenes), "Start");
			commands = Activator.CreateInstance(player.GetType(typeof(Commands).FullName), (TextWriter)output);
			Run("wait 10\nclick btnPlay\nwait 2\nclick Mode0");
			Static(engine, typeof(UnityEngine.Random), "InitState", seed);
			Run("click BtnDoPuzzle\nwait 5\nclick btnOverlay");
		}

		protected override Assembly Load(AssemblyName name)
		{
			return Array.IndexOf(Fresh, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
		}

		static object Static(Assembly a, Type t, string method, params object[] args)
		{
			return a.GetType(t.FullName).GetMethod(method, args.Select(x => x.GetType()).ToArray()).Invoke(null, args);
		}

		public string[] Run(string script)
		{
			output.GetStringBuilder().Clear();
			foreach (string line in script.Split('\n'))
				commands.GetType().GetMethod("Run").Invoke(commands, new object[] { line });
			return output.ToString().Split("--\n");
		}

		// Drags a piece from the tray (scrolled into view and lifted) onto a field cell, as a finger would.
		public void ToCell(string piece, int x, int y)
		{
			if (Screen(piece).y < 200f)
			{
				float sx = Screen(piece).x;
				if (sx < 100f || sx > 1180f)
					Drag(piece, 640f - sx, 0f);
				Drag(piece, 0f, 300f);
			}
			object cell = Activator.CreateInstance(engine.GetType(typeof(Vector2).FullName), (float)x, (float)y);
			var args = new[] { cell };
			object world = game.GetType(typeof(PuzzleGrid).FullName).GetMethod("WorldPositionToGridPosition", new[] { cell.GetType().MakeByRefType() }).Invoke(null, args);
			dynamic to = Camera(piece).WorldToScreenPoint((dynamic)Activator.CreateInstance(engine.GetType(typeof(Vector3).FullName), ((dynamic)world).x, ((dynamic)world).y, 0f));
			Vector3 from = Screen(piece);
			Drag(piece, (float)to.x - from.x, (float)to.y - from.y);
		}

		void Drag(string piece, float dx, float dy)
		{
			Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2}", piece, dx, dy));
		}

		dynamic Camera(string name)
		{
			dynamic go = Static(player, typeof(Commands), "Find", name);
			return ngui.GetType(typeof(NGUITools).FullName).GetMethod("FindCameraForLayer").Invoke(null, new object[] { (int)go.layer });
		}

		Vector3 Screen(string name)
		{
			dynamic go = Static(player, typeof(Commands), "Find", name);
			dynamic p = Camera(name).WorldToScreenPoint(go.transform.position);
			return new Vector3(p.x, p.y, 0f);
		}

		public string Save()
		{
			return File.ReadAllText(Directory.GetFiles(Path.Combine(Data, "Saves"), "*.save_v2").Single());
		}
	}

	static string Resources([CallerFilePath] string here = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "../../src/Assets/Resources"));
	}

	static string Timer(string screen)
	{
		return Regex.Match(screen, "Toolbar/GameTimer \\[UILabel\\] \"([^\"]*)\"").Groups[1].Value;
	}

	[Fact]
	public void TheGameMenuFiltersEdgesTogglesTheGhostPictureOpensSettingsAndExitsToTheMenu()
	{
		var g = new Game(5);
		string[] screens = g.Run("click btnOpenGameMenu\nwait 1\nscreen\nclick btnCornerPieces\nwait 1\nscreen\nclick btnPictures\nwait 1");
		Assert.Contains("GameMenu(Clone)/menuHolder/gameButtonsTable/btnCornerPieces [", screens[0]);
		Assert.DoesNotContain("Tray/Grid/piece_5 [", screens[0]);
		Assert.Contains("AssemblePage/Bubble/Label [UILabel] \"All pieces are shown.\"", screens[1]);
		Assert.Contains("\"filterEnabled\":false,\"hintVisible\":true", g.Save());
		screens = g.Run("screen\nclick btnPictures\nwait 1\nscreen\nclick btnOpenSettings\nwait 2\nscreen\nclick closeButton\nwait 2\nclick btnExitToMenu\nwait 6\nscreen");
		Assert.Contains("Field/FieldArea/Hint [", screens[0]);
		Assert.DoesNotContain("Field/FieldArea/Hint [", screens[1]);
		Assert.Contains("\"hintVisible\":false", g.Save());
		Assert.Contains("SettingsView(Clone)/viewHolder/stickingPieceRegion/stickingPieceToggle [", screens[2]);
		Assert.Contains("MainView(Clone)/btnPlay [", screens[3]);
	}

	[Fact]
	public void TheTimerTicksAndTheProgressBarFollowsThePlacedPiecesInTheGameAndTheMenu()
	{
		var g = new Game(5);
		string before = Timer(g.Run("screen")[0]);
		g.ToCell("piece_3", 3, 0);
		g.ToCell("piece_7", 3, 1);
		string[] screens = g.Run("wait 2\nscreen\nclick btnOpenGameMenu\nwait 1\nclick btnExitToMenu\nwait 6\nclick btnPlay\nwait 2\nscreen");
		Assert.Matches("^00 : [0-5][0-9]$", before);
		Assert.True(string.CompareOrdinal(Timer(screens[0]), before) > 0);
		Assert.Contains("Toolbar/GameProgress/ProgressBar/Foreground [UISprite] - drawn 0.17x1 100x100", screens[0]);
		Assert.Contains("DifficultySection/Mode0/Progress/Foreground [UISprite] progress drawn 0.17x1 100x100", screens[1]);
	}

	[Fact]
	public void WhilePausedTheTimerStandsAndAfterResumeItGoesOn()
	{
		var g = new Game(5);
		string[] screens = g.Run("screen\npause\nwait 10\nresume\nscreen\nwait 2\nscreen");
		Assert.Equal(Timer(screens[0]), Timer(screens[1]));
		Assert.True(string.CompareOrdinal(Timer(screens[2]), Timer(screens[1])) > 0);
	}

	[Fact]
	public void ThePowerUpButtonOpensAndClosesTheTrayAndTheGameMenuClosesIt()
	{
		var g = new Game(5);
		string[] screens = g.Run("screen\nclick btnPowerUp\nwait 1\nscreen\nclick btnPowerUp\nwait 1\nscreen\nclick btnPowerUp\nwait 1\nclick btnOpenGameMenu\nwait 1\nscreen");
		Assert.DoesNotContain("PowerUpTray/Magnet [", screens[0]);
		Assert.Contains("PowerUps/PowerUpTray/Magnet [UISprite] powerup_Magnet", screens[1]);
		Assert.Contains("PowerUps/PowerUpTray/AimedSuperMagnet [UISprite] powerup_AimedSuperMagnet", screens[1]);
		Assert.DoesNotContain("PowerUpTray/Magnet [", screens[2]);
		Assert.DoesNotContain("PowerUpTray/Magnet [", screens[3]);
	}

	[Fact]
	public void ASidewaysDragInTheTrayScrollsTheTrayAndLeavesThePieceThere()
	{
		var g = new Game(5);
		string before = g.Run("screen")[0];
		string piece = Regex.Match(before, "Tray/Grid/(piece_[0-9]+) \\[").Groups[1].Value;
		string after = g.Run("drag " + piece + " -300 10\nwait 1\nscreen")[0];
		Assert.Contains("Tray/Grid/" + piece + " [", after);
		Assert.DoesNotContain("Field/Pieces/piece_", after);
		Assert.NotEqual(Regex.Matches(before, "Tray/Grid/piece_[0-9]+ \\[").Select(m => m.Value), Regex.Matches(after, "Tray/Grid/piece_[0-9]+ \\[").Select(m => m.Value));
	}
}
