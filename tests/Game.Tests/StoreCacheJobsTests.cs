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

// Issue 12's jobs 8 and 6, run through the player's scenes and commands against the stand-in server;
// each screen ends with "--".
public class StoreCacheJobsTests
{
	// One start of the game (its assemblies loaded afresh, as a restart of the program) on the given data folder.
	static string[] Play(string script, string data, Server.GameServer server, [CallerFilePath] string here = "")
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server?.Start(port);
		string before = Environment.GetEnvironmentVariable("GAME_SERVER");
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
			commands.GetType().GetMethod("RunScript").Invoke(commands, new object[] { new StringReader(script) });
			return output.ToString().Split("--\n");
		}
		finally
		{
			server?.Stop();
			Environment.SetEnvironmentVariable("GAME_SERVER", before);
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
	public void RefusedListOrServerDownLeavesTheCachedContent()
	{
		// A first start caches the server's content; a list without success and then the server down leave it in the store.
		string data = Directory.CreateTempSubdirectory("J12c-").FullName;
		const string store = "wait 12\nclick btnMorePackages\nwait 3\nscreen\n";
		Play("wait 10\n", data, new Server.GameServer());
		string refused = Play(store, data, new Server.GameServer { ListWithoutSuccess = true })[0];
		string down = Play(store, data, null)[0];
		Assert.Contains("StoreSection new/Grid/Package OldTowns/packageText [UILabel] \"Old Towns\"", refused);
		Assert.Contains("StoreSection new/Grid/Package OldTowns/packageText [UILabel] \"Old Towns\"", down);
		Assert.Contains("<PictureSet Alias=\"OldTowns\"", File.ReadAllText(Path.Combine(data, "Content_v2.xml")));
	}

	[Fact]
	public void SpecialOffersAreLoadedFromTheServer()
	{
		// The offer view itself has no caller that shows it (MyAlbumViewController is only built without bonus views).
		string data = Directory.CreateTempSubdirectory("J12c-").FullName;
		string screen = Play("wait 10\nscreen\n", data, new Server.GameServer())[0];
		Assert.Contains("MainView(Clone)/labelPackageName", screen);
		Assert.Contains("<Id>offer_bundle</Id>", File.ReadAllText(Path.Combine(data, "content/specialOffer/savesOffers.xml")));
	}
}
