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

// Issue 14's jobs (localization, loading tips, tutorials, timers, alerts) through the player's scenes and commands;
// each screen ends with "--".
public class TimersAlertsTutorialsTests
{
	// One start of the game (its assemblies loaded afresh, as a new process would), with the stand-in server up when asked.
	static string[] Play(string dataDir, string script, bool server = false, [CallerFilePath] string here = "")
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var gameServer = new Server.GameServer();
		if (server)
			gameServer.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
		Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", Path.Combine(Path.GetDirectoryName(here), "../../src/Assets/Resources"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		try
		{
			var start = new Fresh();
			Type scenes = start.LoadFromAssemblyName(typeof(Scenes).Assembly.GetName()).GetType(typeof(Scenes).FullName);
			start.LoadFromAssemblyName(typeof(Host).Assembly.GetName()).GetType(typeof(Host).FullName).GetMethod("Reset").Invoke(null, null);
			scenes.GetMethod("Register").Invoke(null, null);
			scenes.GetMethod("Start").Invoke(null, null);
			var output = new StringWriter();
			object commands = Activator.CreateInstance(scenes.Assembly.GetType(typeof(Commands).FullName), (TextWriter)output);
			commands.GetType().GetMethod("RunScript").Invoke(commands, new object[] { new StringReader(script) });
			return output.ToString().Split("--\n");
		}
		finally
		{
			if (server)
				gameServer.Stop();
			Environment.SetEnvironmentVariable("GAME_SERVER", null);
		}
	}

	class Fresh : AssemblyLoadContext
	{
		protected override Assembly Load(AssemblyName name)
		{
			return Array.IndexOf(new[] { "Player", "Game", "UnityEngine", "NGUI", "Plugins" }, name.Name) >= 0
				? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
		}
	}

	static string NewDataDir()
	{
		return Directory.CreateTempSubdirectory("J14-").FullName;
	}

	[Fact]
	public void LanguageFileIsDownloadedAndTheNextLanguageRelabelsTheScreen()
	{
		string data = NewDataDir();
		string store = Play(data, "wait 10\nclick btnMorePackages\nwait 3\nscreen\n", server: true)[0];
		Assert.True(File.Exists(Path.Combine(data, "Localization/Language.en.xml")));
		Assert.Contains("Package MountainLakes/packageText [UILabel] \"Mountain Lakes\"", store);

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
		Assert.Matches("tipsLabel \\[UILabel\\] \"Tip of the day: (Tap a piece in the tray|Pieces that fit together|Turn on edges)", screen);
	}

	[Fact]
	public void MenuAndGameTutorialsShowOnceAndATapMarksThemDone()
	{
		string data = NewDataDir();
		string[] screens = Play(data, "wait 10\nscreen\nclick btnSettings\nwait 1\nscreen\n");
		Assert.Contains("TutorialCloudView(Clone)/BgCloud/labelMSG [UILabel] \"Choose a picture and tap Play.\"", screens[0]);
		Assert.DoesNotContain("TutorialCloudView", screens[1]);

		screens = Play(data, "wait 10\nscreen\nclick btnPlay\nwait 1\nclick BtnDoPuzzle\nwait 8\nscreen\nclick btnOverlay\nwait 1\nscreen\n");
		Assert.DoesNotContain("TutorialCloudView", screens[0]);
		Assert.Contains("TutorialBanner2View(Clone)/labelLeftMsgTutorial [UILabel] \"Drag pieces from the tray onto the field.\"", screens[1]);
		Assert.DoesNotContain("TutorialBanner2View", screens[2]);
		Assert.Contains("\"tutorial_2\": 1", File.ReadAllText(Path.Combine(data, "playerprefs.json")));
	}
}
