using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using Player;
using UnityEngine;

// One start of the program as Program.Main does it, against the given stand-in server (null: the server is down) on a
// free port. The game's assemblies are loaded afresh for each start, since the game keeps its state in statics (a
// restart of the program). Each screen ends with "--"; the last element holds the last URL the game opened.
static class ProgramStart
{
	public static string[] Play(string script, string data, Server.GameServer server, [CallerFilePath] string here = "")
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
			output.Write("OpenURL " + engine.GetType(typeof(Application).FullName).GetProperty("LastOpenedURL").GetValue(null));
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
}
