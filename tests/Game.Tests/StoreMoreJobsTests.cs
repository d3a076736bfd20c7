using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using Player;
using UnityEngine;
using Xunit;

// Issue 12's jobs 4-8 and issue 10's job 4, run through the player's scenes and commands against the stand-in
// server; each screen ends with "--", the last element holds the last URL the game opened.
public class StoreMoreJobsTests
{
	// One start of the game (its assemblies loaded afresh, as a restart of the program) on a fresh data folder.
	static string[] Play(string script, out string data, bool serverUp = true, double slowFirstList = 0, [CallerFilePath] string here = "")
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var server = new Server.GameServer { SlowFirstList = TimeSpan.FromSeconds(slowFirstList) };
		if (serverUp)
			server.Start(port);
		data = Directory.CreateTempSubdirectory("J12b-").FullName;
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
		Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", Path.Combine(Path.GetDirectoryName(here), "../../src/Assets/Resources"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
		try
		{
			var start = new Start();
			Assembly player = start.LoadFromAssemblyName(typeof(Scenes).Assembly.GetName());
			Assembly engine = start.LoadFromAssemblyName(typeof(Host).Assembly.GetName());
			engine.GetType(typeof(Host).FullName).GetMethod("Reset").Invoke(null, null);
			Type scenes = player.GetType(typeof(Scenes).FullName);
			scenes.GetMethod("Register").Invoke(null, null);
			scenes.GetMethod("Start").Invoke(null, null);
			var output = new StringWriter();
			object commands = Activator.CreateInstance(player.GetType(typeof(Commands).FullName), (TextWriter)output);
			commands.GetType().GetMethod("RunScript").Invoke(commands, new object[] { new StringReader("wait 10\n" + script) });
			output.Write("OpenURL " + engine.GetType(typeof(Application).FullName).GetProperty("LastOpenedURL").GetValue(null));
			return output.ToString().Split("--\n");
		}
		finally
		{
			if (serverUp)
				server.Stop();
			Environment.SetEnvironmentVariable("GAME_SERVER", null);
		}
	}

	class Start : AssemblyLoadContext
	{
		static readonly string[] Fresh = { "Player", "Game", "UnityEngine", "NGUI", "Plugins" };

		protected override Assembly Load(AssemblyName name)
		{
			return Array.IndexOf(Fresh, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
		}
	}

	[Fact]
	public void BannerTapOpensItsUrlOrItsPackagePreview()
	{
		// The carousel centres the URL banner first and the package banner after its 6 s turn.
		string[] screens = Play("click btnMorePackages\nwait 3\nclick Banner\nwait 1\nscreen\nwait 6\nclick Banner\nwait 1\nscreen\n", out _);
		Assert.DoesNotContain("PreviewPackageView", screens[0]);
		Assert.Contains("PreviewPackageView(Clone)/Content/labelPackageNameAndCount [UILabel] \"Set «Old Towns»", screens[1]);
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
