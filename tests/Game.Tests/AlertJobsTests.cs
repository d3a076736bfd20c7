using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Text;
using Player;
using UnityEngine;
using Xunit;

// Issue 14's alert badges through the player's scenes and commands against a stand-in server; each screen ends with "--".
public class AlertJobsTests
{
	[Fact]
	public void AlbumButtonsShowTheirAlertCounts()
	{
		string data = Directory.CreateTempSubdirectory("J14c-").FullName;
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var server = new Server.GameServer();
		server.Start(port);
		try
		{
			// The device is known to the server, and another player asks it for friendship: one unread message.
			string me = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(data))).ToLowerInvariant();
			Ask(port, "messages", "hwid", me);
			Ask(port, "social/friends/add", "hwid", "Zed", "friend", me);
			string screen = Play(port, data, "wait 10\nclick btnBack\nwait 2\nscreen\n")[0];
			Assert.Contains("MyAlbumView(Clone)/btnCommunity/_notificationItem/labelCount [UILabel] \"1\"", screen);
			// No code counts new picture sets, so the gallery's badge stays hidden.
			Assert.Contains("MyAlbumView(Clone)/btnGallery [UISprite] btn_gallery", screen);
			Assert.DoesNotContain("btnGallery/notificationItem", screen);
		}
		finally
		{
			server.Stop();
			Environment.SetEnvironmentVariable("GAME_SERVER", null);
		}
	}

	static void Ask(int port, string path, params string[] fields)
	{
		var form = new Dictionary<string, string>();
		for (int i = 0; i < fields.Length; i += 2)
			form[fields[i]] = fields[i + 1];
		using var client = new HttpClient();
		client.PostAsync("http://127.0.0.1:" + port + "/" + path, new FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();
	}

	// One start of the game (its assemblies loaded afresh, as a new process would) on the given data folder.
	static string[] Play(int port, string data, string script, [CallerFilePath] string here = "")
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
		Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", Path.Combine(Path.GetDirectoryName(here), "../../src/Assets/Resources"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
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

	class Fresh : AssemblyLoadContext
	{
		protected override Assembly Load(AssemblyName name)
		{
			return Array.IndexOf(new[] { "Player", "Game", "UnityEngine", "NGUI", "Plugins" }, name.Name) >= 0
				? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
		}
	}
}
