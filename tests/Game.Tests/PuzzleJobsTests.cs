using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using Player;
using UnityEngine;
using Xunit;

// Issue 11's puzzle jobs, run through the player's scenes and commands on a 4x3 picture (mode 0).
public class PuzzleJobsTests
{
	// One start of the program with its own copy of the game's assemblies (the game keeps state in statics);
	// Run runs commands and returns the screens they print, ToCell drags a piece to a field cell as a finger would.
	class Game : AssemblyLoadContext
	{
		static readonly string[] Fresh = { "Player", "Game", "UnityEngine", "NGUI", "Plugins" };
		readonly Assembly player, engine, game, ngui;
		readonly object commands;
		readonly StringWriter output = new StringWriter();
		public readonly string Data;

		public Game(string data = null)
		{
			Data = data ?? Directory.CreateTempSubdirectory("J11-").FullName;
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

		// Starts a new game of mode 0 (with rotation if asked) on the menu's picture with the given seed for its cut, past the tutorial banner.
		public void NewGame(int seed, bool rotation = false)
		{
			Run("wait 10\nclick btnPlay\nwait 2\nclick Mode0" + (rotation ? "\nclick BtnOnRotation" : ""));
			Static(engine, typeof(UnityEngine.Random), "InitState", seed);
			Run("click BtnDoPuzzle\nwait 5\nclick btnOverlay");
		}

		// The piece's centre and the cell's centre on the screen; a piece in the tray is first scrolled into view and lifted.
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

		public void Drag(string piece, float dx, float dy)
		{
			Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2}", piece, dx, dy));
		}

		dynamic Camera(string name)
		{
			dynamic go = Static(player, typeof(Commands), "Find", name);
			return ngui.GetType(typeof(NGUITools).FullName).GetMethod("FindCameraForLayer").Invoke(null, new object[] { (int)go.layer });
		}

		public Vector3 Screen(string name)
		{
			dynamic go = Static(player, typeof(Commands), "Find", name);
			dynamic p = Camera(name).WorldToScreenPoint(go.transform.position);
			return new Vector3(p.x, p.y, 0f);
		}

		public string Save()
		{
			return File.ReadAllText(Directory.GetFiles(Path.Combine(Data, "Saves"), "*.save_v2").Single());
		}

		// A piece of the saved game as "container x,y rotation", its cell rounded.
		public string Piece(int id)
		{
			var p = System.Text.Json.JsonDocument.Parse(Save()).RootElement.GetProperty("pieces")[id];
			var pos = p.GetProperty("position");
			return p.GetProperty("container").GetInt32() + " " + Math.Round(pos.GetProperty("x").GetDouble()) + "," + Math.Round(pos.GetProperty("y").GetDouble()) + " " + p.GetProperty("rotation").GetInt32();
		}
	}

	static string Resources([CallerFilePath] string here = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "../../src/Assets/Resources"));
	}

	static int Count(string text, string part)
	{
		return text.Split('\n').Count(line => line.Contains(part));
	}

	[Fact]
	public void ANewGameCutsThePictureIntoTheModesPiecesInTheTrayAndTheSameSeedGivesTheSameCut()
	{
		var first = new Game();
		first.NewGame(5);
		string screen = first.Run("screen")[0];
		string save = first.Save();
		var second = new Game();
		second.NewGame(5);

		Assert.Contains("Tray/Grid/piece_", screen);
		Assert.DoesNotContain("Field/Pieces/piece_", screen);
		Assert.Contains("\"x\":4,\"y\":3", save);
		Assert.Equal(12, Count(save.Replace("},{", "}\n{"), "\"container\""));
		Assert.DoesNotContain("\"container\":0", save);
		Assert.Equal(screen, second.Run("screen")[0]);
		Assert.Equal(save, second.Save());
	}

	[Fact]
	public void PiecesDraggedToTheBoardSnapMergeWithNeighboursLockAtSixAndGoBackOverTheTray()
	{
		var g = new Game();
		g.NewGame(5);
		g.Drag("piece_4", 0f, 90f);
		Assert.Contains("Tray/Grid/piece_4 [", g.Run("screen")[0]);
		g.Drag("piece_3", 0f, 330f);
		Assert.Contains("{\"id\":3,\"container\":0,\"position\":{\"x\":3.0,\"y\":1.0}", g.Save());
		g.ToCell("piece_3", 3, 0);
		g.ToCell("piece_7", 3, 1);
		Assert.Contains("<progress>0.16666667</progress>", File.ReadAllText(Path.Combine(g.Data, "InfoSaves.xml")));
		g.ToCell("piece_0", 0, 0);
		g.ToCell("piece_1", 1, 0);
		g.ToCell("piece_2", 2, 0);
		g.ToCell("piece_4", 0, 1);
		g.Drag("piece_0", 300f, 300f);
		string screen = g.Run("screen")[0];
		Assert.Equal(6, Count(screen, "Field/Pieces/piece_") / 3);
		Assert.Contains("<progress>0.5</progress>", File.ReadAllText(Path.Combine(g.Data, "InfoSaves.xml")));
		Assert.Contains("{\"id\":0,\"container\":0,\"position\":{\"x\":0.0,\"y\":0.0}", g.Save());
	}

	[Fact]
	public void InRotationModeATapTurnsAGroupByNinetyDegreesAndItSnapsAgain()
	{
		var g = new Game();
		g.NewGame(5, true);
		g.ToCell("piece_3", 3, 0);
		g.ToCell("piece_7", 3, 1);
		Assert.Equal("0 4,1 270", g.Piece(3));
		Assert.Equal("0 3,1 270", g.Piece(7));
		g.Run("click piece_3\nwait 1");
		Assert.Equal("0 3,1 0", g.Piece(3));
		Assert.Equal("0 3,2 0", g.Piece(7));
		g.Run("click piece_3\nwait 1");
		Assert.Equal("0 4,1 90", g.Piece(7));
	}
}
