using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using Player;
using UnityEngine;
using Xunit;

// Issue 13's jobs 5-9 (photos, invite, Facebook login), run through the player's scenes and commands against one
// stand-in server per test; each screen ends with "--".
public class CommunityPhotoJobsTests : IDisposable
{
	const string OpenCommunity = "click btnBack\nwait 2\nclick btnCommunity\nwait 3\n";

	readonly Server.GameServer server = new Server.GameServer();
	readonly string address;
	readonly StringWriter log = new StringWriter();

	public CommunityPhotoJobsTests()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server.Start(port);
		address = "http://127.0.0.1:" + port + "/";
	}

	public void Dispose()
	{
		server.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
	}

	// One start of the game as Program.Main does it, in a fresh load of the game's assemblies; the game's log goes to `log`.
	string[] Play(string dataDir, string script, [CallerFilePath] string here = "")
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", address.TrimEnd('/'));
		Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", Path.Combine(Path.GetDirectoryName(here), "../../src/Assets/Resources"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		TextWriter error = Console.Error;
		Console.SetError(log);
		try
		{
			var start = new Start();
			Assembly player = start.LoadFromAssemblyName(typeof(Scenes).Assembly.GetName());
			start.LoadFromAssemblyName(typeof(Host).Assembly.GetName()).GetType(typeof(Host).FullName).GetMethod("Reset").Invoke(null, null);
			Type scenes = player.GetType(typeof(Scenes).FullName);
			scenes.GetMethod("Register").Invoke(null, null);
			scenes.GetMethod("Start").Invoke(null, null);
			var output = new StringWriter();
			object commands = Activator.CreateInstance(player.GetType(typeof(Commands).FullName), (TextWriter)output);
			commands.GetType().GetMethod("RunScript").Invoke(commands, new object[] { new StringReader("wait 10\n" + script) });
			return output.ToString().Split("--\n");
		}
		finally
		{
			Console.SetError(error);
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

	// A fresh data folder (a new player) whose settings say the menu's tutorial has been seen.
	static string NewDataDir()
	{
		string data = Directory.CreateTempSubdirectory("J13b-").FullName;
		File.WriteAllText(Path.Combine(data, "playerprefs.json"), "{ \"tutorial_1\": 1 }");
		return data;
	}

	[Fact]
	public void APostedPhotoShowsInMySharedPhotosAndOnceVerifiedInThePublicFeed()
	{
		string data = NewDataDir();
		string post = "click btnOpenMyPackages\nwait 2\nclick MyPictureSetsPhotoItem(Clone)\nwait 2\nclick btnGallery\nwait 3\nclick btnShare\nwait 2\n" +
			"type inputDescription My sea\nclick toggleOnlyForFriends\nclick btnPost\nwait 3\nscreen\nclick btnOk\nwait 1\n";
		Environment.SetEnvironmentVariable("GAME_PICKED_IMAGE", Path.GetFullPath("../../src/Assets/StreamingAssets/Textures/Packages/SeaShores/SeaShores_2.jpg", ResourcesDir()));
		string[] screens = Play(data, post + OpenCommunity + "type userName Ann\ntype email ann@example.com\nclick btnSave\nwait 2\nclick btnSharedPhoto\nwait 3\nscreen\n");
		Environment.SetEnvironmentVariable("GAME_PICKED_IMAGE", null);
		Assert.Contains("labelTitleMsg [UILabel] \"Photo posted\"", screens[0]);
		Assert.Contains("SocialPhotosView(Clone)/Window/ViewTitle [UILabel] \"Shared photos: 1\"", screens[1]);
		string hwid = XDocument.Load(Path.Combine(data, "player.xml")).Root.Element("DataPlayer").Element("hardwareId").Value.Trim();
		string mine;
		using (var client = new HttpClient())
		{
			mine = client.PostAsync(address + "social/photos", new FormUrlEncodedContent(new Dictionary<string, string> { ["hwid"] = hwid })).Result.Content.ReadAsStringAsync().Result;
			Assert.Contains("\"description\":\"My sea\",\"friendsOnly\":true", mine);
			string feed = "click btnMorePackages\nwait 3\nclick btnSocialPackages\nwait 3\nscreen\n";
			Assert.DoesNotContain("SocialPhotoItem(Clone)", Play(data, feed)[0]);
			client.GetStringAsync(address + "social/admin/verify?id=" + Regex.Match(mine, "\"id\":(\\d+)").Groups[1].Value).Wait();
			Assert.Contains("StoreSocialSectionSet(Clone)/SocialPhotoItem(Clone) [", Play(data, feed)[0]);
		}
	}

	static string ResourcesDir([CallerFilePath] string here = "")
	{
		return Path.GetDirectoryName(here);
	}

	[Fact]
	public void InviteFriendsHandsTheInvitationTextToTheShareSheet()
	{
		Play(NewDataDir(), OpenCommunity + "click btnInviteFriends\nwait 1\n");
		Assert.Contains("Share: Let's solve jigsaw puzzles together! Find me in the community.", log.ToString());
	}

	// The game's Facebook sign-in is empty: the button shows the loading overlay while the server is asked (for a few
	// frames), then the community window stays as it was, not signed in.
	[Fact]
	public void FacebookLoginNotSignedInLeavesTheRegisterForm()
	{
		string[] screens = Play(NewDataDir(), OpenCommunity + "click btnBigFBLogIn\nwait 3\nscreen\n");
		Assert.DoesNotContain("LoadingOverlayView", screens[0]);
		Assert.Contains("RegisterForm/btnBigFBLogIn [UISprite]", screens[0]);
		Assert.Contains("Friends/btnSmallFBLogIn [UISprite]", screens[0]);
		Assert.DoesNotContain("MyAccount/", screens[0]);
		Assert.Contains("FB LOGIN ? =False", log.ToString());
	}
}
