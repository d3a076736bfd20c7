using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using Player;
using UnityEngine;

// One start of the program as Program.Main does it, on the given data folder, its server on this machine at the given
// port (0: a free port, where no server listens). The game's assemblies are loaded afresh for each start, since the game
// keeps its state in statics (a restart of the program). Run runs commands and returns the screens they print; each
// screen ends with "--".
class ProgramStart : AssemblyLoadContext
{
	static readonly string[] Own = { "Player", "Game", "UnityEngine", "NGUI", "Plugins" };
	readonly dynamic commands;
	readonly StringWriter output = new StringWriter();
	public readonly string Data;

	public ProgramStart(string data, int port = 0)
	{
		Data = data;
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + (port != 0 ? port : FreePort()));
		Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", Resources());
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
		Static(typeof(Host), "Reset");
		Static(typeof(Scenes), "Register");
		Static(typeof(Scenes), "Start");
		commands = Activator.CreateInstance(Fresh(typeof(Commands)), (TextWriter)output);
	}

	protected override Assembly Load(AssemblyName name)
	{
		return Array.IndexOf(Own, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
	}

	// This start's own copy of the type.
	public Type Fresh(Type type)
	{
		return LoadFromAssemblyName(type.Assembly.GetName()).GetType(type.FullName);
	}

	public object Static(Type type, string method, params object[] args)
	{
		return Fresh(type).GetMethod(method, args.Select(x => x.GetType()).ToArray()).Invoke(null, args);
	}

	// A "# sleep" line of the script calls sleep (the player skips it as a comment), letting real time pass.
	public string[] Run(string script, Action sleep = null)
	{
		output.GetStringBuilder().Clear();
		foreach (string line in script.Split('\n'))
		{
			if (line == "# sleep")
				sleep();
			commands.Run(line);
		}
		return output.ToString().Split("--\n");
	}

	// A whole run of the program against the given stand-in server (null: the server is down) on a free port; the end
	// of the script quits. The last element holds the last URL the game opened.
	public static string[] Play(string script, string data, Server.GameServer server, Action sleep = null)
	{
		int port = FreePort();
		server?.Start(port);
		try
		{
			return Play(script, data, port, sleep);
		}
		finally
		{
			server?.Stop();
		}
	}

	// A whole run of the program against the server listening on the port.
	public static string[] Play(string script, string data, int port, Action sleep = null)
	{
		var start = new ProgramStart(data, port);
		string[] screens = start.Run(script + "\nquit", sleep);
		screens[^1] += "OpenURL " + start.Fresh(typeof(Application)).GetProperty("LastOpenedURL").GetValue(null);
		return screens;
	}

	public static int FreePort()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	public static string Resources([CallerFilePath] string here = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "../../src/Assets/Resources"));
	}
}
