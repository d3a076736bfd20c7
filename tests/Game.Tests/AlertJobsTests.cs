using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Xunit;

// Album alert badges, run through the player's scenes and commands against a stand-in server; each screen ends with "--".
public class AlertJobsTests
{
	[Fact]
	public void AlbumButtonsShowTheirAlertCounts()
	{
		string data = Directory.CreateTempSubdirectory("alerts-").FullName;
		int port = ProgramStart.FreePort();
		var server = new Server.GameServer();
		server.Start(port);
		try
		{
			// The device is known to the server, and another player asks it for friendship: one unread message.
			string me = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(data))).ToLowerInvariant();
			Ask(port, "messages", "hwid", me);
			Ask(port, "social/friends/add", "hwid", "Zed", "friend", me);
			string screen = ProgramStart.Play("wait 10\nclick btnBack\nwait 2\nscreen\n", data, port)[0];
			Assert.Contains("MyAlbumView(Clone)/btnCommunity/_notificationItem/labelCount [UILabel] \"1\"", screen);
			// No code counts new picture sets, so the gallery's badge stays hidden.
			Assert.Contains("MyAlbumView(Clone)/btnGallery [UISprite] btn_gallery", screen);
			Assert.DoesNotContain("btnGallery/notificationItem", screen);
		}
		finally
		{
			server.Stop();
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
}
