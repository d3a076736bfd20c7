/*
 * Drives the game end to end for its community features. Each test starts a GameServer on a free
 * port in its constructor and runs scripted sessions of the game through ProgramStart.Play against
 * that port, using separate temp data folders as separate players. It then checks both the
 * returned screen dumps and the server's state. Ask posts form fields straight to the server to
 * read results (find, friends, photos, messages) and to set up state a script cannot, such as
 * adding cups or medals or verifying a photo. Saved reads what the game wrote to player.xml, where
 * shortId and hardwareId tie a folder to its server identity. xUnit makes a new instance per test,
 * so each test has its own server, stopped in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Xunit;

// Community profile, friends, messages and shared photos, run through the player's scenes and commands against
// one stand-in server per test; two data folders are two players. Each screen ends with "--".
public class CommunityJobsTests : IDisposable
{
	// The menu's back button opens the album, whose community button opens the community window.
	const string OpenCommunity = "click btnBack\nwait 2\nclick btnCommunity\nwait 5\n";
	/// <summary>
	/// A format template: {0} is the player name, used both as the user name and as the start of
	/// the email. btnSave then submits the form, so after this script the data folder holds a
	/// registered profile.
	/// </summary>
	const string Register = OpenCommunity + "type userName {0}\ntype email {0}@example.com\nclick btnSave\nwait 2\n";

	/// <summary>
	/// Started in the constructor and stopped in Dispose; every Play and Ask of one test goes to
	/// this server.
	/// </summary>
	readonly Server.GameServer server = new Server.GameServer();
	/// <summary>
	/// Taken once per test instance, so the game (through Play) and Ask both use the same port.
	/// </summary>
	readonly int port = ProgramStart.FreePort();
	readonly string address;

	public CommunityJobsTests()
	{
		server.Start(port);
		address = "http://127.0.0.1:" + port + "/";
	}

	public void Dispose()
	{
		server.Stop();
	}

	// One start of the game after the loading scene (ProgramStart) against this test's server.
	string[] Play(string dataDir, string script)
	{
		// The wait 10 prefix gives the loading scene time before the first command. The tests
		// index the result by screen command, in script order.
		return ProgramStart.Play("wait 10\n" + script, dataDir, port);
	}

	// A fresh data folder (a new player) whose settings say the menu's tutorial has been seen.
	static string NewDataDir()
	{
		string data = Directory.CreateTempSubdirectory("community-").FullName;
		// Written before the first Play, so the game reads it when it starts.
		File.WriteAllText(Path.Combine(data, "playerprefs.json"), "{ \"tutorial_1\": 1 }");
		return data;
	}

	static string Saved(string dataDir, string field)
	{
		// Reads one field under Root/DataPlayer, trimmed. It throws if player.xml or the element
		// is absent, so it is only called after a Play that saved the profile.
		return XDocument.Load(Path.Combine(dataDir, "player.xml")).Root.Element("DataPlayer").Element(field).Value.Trim();
	}

	// A request to the server as the given player, the way a script or an administrator would send it.
	string Ask(string path, params string[] fields)
	{
		var form = new Dictionary<string, string>();
		// Fields are name/value pairs: even indexes are names and odd ones are values. For
		// example, "hwid", h, "count", "7" posts hwid=h and count=7. A repeated name keeps its
		// last value.
		for (int i = 0; i < fields.Length; i += 2)
			form[fields[i]] = fields[i + 1];
		using var client = new HttpClient();
		// Blocks on Result for both the response and its body, and returns the body whatever the
		// status code.
		return client.PostAsync(address + path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
	}

	// Adds the picked picture to My images and shares it with a description (public).
	const string PostPhoto = "click btnOpenMyPackages\nwait 2\nclick MyPictureSetsPhotoItem(Clone)\nwait 2\nclick btnGallery\nwait 3\n" +
		"click btnShare\nwait 2\ntype inputDescription Sunset at sea\nclick btnPost\nwait 5\n";

	static string PickedImage([CallerFilePath] string here = "")
	{
		// CallerFilePath fills here with this source file's path when compiling, so the picture is
		// found from the source tree rather than the working directory: two levels up from
		// tests/Game.Tests, then into src/Assets.
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "../../src/Assets/StreamingAssets/Textures/Packages/SeaShores/SeaShores_2.jpg"));
	}

	[Fact]
	public void RegisterAProfileSavesItInPlayerXmlAndOnTheServerAndRefusesEmptyFields()
	{
		string data = NewDataDir();
		// Screen 0 is taken after saving the form with both fields empty; screen 1 is taken after
		// saving it filled in.
		string[] screens = Play(data, OpenCommunity + "click btnSave\nwait 1\nscreen\nclick btnRightArrow\nwait 1\n" +
			"type userName Bob\ntype email bob@example.com\nclick btnSave\nwait 2\nscreen\n");
		Assert.Contains("RegisterForm/userNameRequired [UILabel] \"Enter your name\"", screens[0]);
		Assert.Contains("RegisterForm/emailRequired [UILabel] \"Enter your email\"", screens[0]);
		Assert.DoesNotContain("MyAccount/labelName", screens[0]);
		Assert.Contains("MyAccount/labelName [UILabel] \"Bob\"", screens[1]);
		Assert.DoesNotContain("RegisterForm/", screens[1]);
		Assert.Equal("Bob", Saved(data, "name"));
		Assert.Equal("bob@example.com", Saved(data, "email"));
		// The script never picks an avatar, yet 1 is saved locally and sent to the server.
		Assert.Equal("1", Saved(data, "internalAvatar"));
		// The server profile is looked up by the shortId the game saved, which also ties the local
		// and server records together.
		string onServer = Ask("social/find", "id", Saved(data, "shortId"));
		Assert.Contains("\"name\":\"Bob\"", onServer);
		Assert.Contains("\"email\":\"bob@example.com\"", onServer);
		Assert.Contains("\"avatar\":\"1\"", onServer);
	}

	[Fact]
	public void MyAccountShowsNameShortIdGoldenCupsAndMedals()
	{
		string data = NewDataDir();
		Play(data, string.Format(Register, "Ann"));
		// Cups and a medal are given through the server between two runs; the second run must read
		// them back when the community window opens.
		Ask("social/cups/add", "hwid", Saved(data, "hardwareId"), "count", "7");
		Ask("social/medals/add", "hwid", Saved(data, "hardwareId"), "mode", "0");
		string[] screens = Play(data, OpenCommunity + "screen\n");
		Assert.Contains("MyAccount/labelName [UILabel] \"Ann\"", screens[0]);
		Assert.Contains("MyAccount/labelID [UILabel] \"ID: " + Saved(data, "shortId") + "\"", screens[0]);
		Assert.Contains("MyAccount/labelGoldenCups [UILabel] \"7\"", screens[0]);
		// The one medal added for mode 0 shows as a count of 1 in a MedalInfo row.
		Assert.Contains("MyAccount/Medals/MedalInfo(Clone)/labelCount [UILabel] \"1\"", screens[0]);
	}

	[Fact]
	public void FriendsAreFoundByShortIdAskedApprovedOrRejectedListedByCupsAndRemoved()
	{
		// Bea and Cy register first so that their shortIds exist when Al searches.
		string al = NewDataDir(), bea = NewDataDir(), cy = NewDataDir();
		Play(bea, string.Format(Register, "Bea"));
		Play(cy, string.Format(Register, "Cy"));
		// Searches Bea by shortId (screen 0 is her profile), then sends a friend request (screen 1
		// shows Request sent). Al runs it after registering; Cy, already registered, runs it after
		// just OpenCommunity.
		string ask = "type inputSearch " + Saved(bea, "shortId") + "\nclick btnSearch\nwait 10\nscreen\nclick btnAddFriend\nwait 5\nscreen\n";
		string[] screens = Play(al, string.Format(Register, "Al") + ask);
		Assert.Contains("CommunityProfileView(Clone)/Window/labelName [UILabel] \"Bea\"", screens[0]);
		Assert.Contains("CommunityProfileView(Clone)/Window/labelID [UILabel] \"ID: " + Saved(bea, "shortId") + "\"", screens[0]);
		Assert.Contains("CommunityProfileView(Clone)/Window/labelRequestSent [UILabel] \"Request sent\"", screens[1]);
		Play(cy, OpenCommunity + ask);
		// Al gets 9 cups and Bea 3, which fixes the order of rows in both friend lists checked
		// below.
		Ask("social/cups/add", "hwid", Saved(al, "hardwareId"), "count", "9");
		Ask("social/cups/add", "hwid", Saved(bea, "hardwareId"), "count", "3");

		// The newest request (Cy's) is listed first: the last approve button is Al's.
		screens = Play(bea, OpenCommunity + "click btnTabMessages\nwait 5\nscreen\nclick btnApproveFriendship\nwait 5\nclick btnRejectFriendship\nwait 5\nclick btnTabFriends\nwait 8\nscreen\n");
		Assert.Contains("CommunityMsgRow(Clone)/Name [UILabel] \"Al\"", screens[0]);
		Assert.Contains("CommunityMsgRow(Clone)/Name [UILabel] \"Cy\"", screens[0]);
		Assert.Contains("RequestFriendTextUnread [UILabel] \"New: wants to be your friend\"", screens[0]);
		// After one approve and one reject, no request rows are left, and Cy, whose request was
		// rejected, appears nowhere.
		Assert.DoesNotContain("CommunityMsgRow", screens[1]);
		Assert.DoesNotContain("\"Cy\"", screens[1]);
		// IndexOf returns -1 for a missing row. So first >= 0 proves Al's row exists, and second >
		// first proves Bea's row exists after it: the 9-cup row precedes the 3-cup one.
		int first = screens[1].IndexOf("Row(Clone)/labelName [UILabel] \"Al\""), second = screens[1].IndexOf("Row(Clone)/labelName [UILabel] \"Bea\"");
		Assert.True(first >= 0 && second > first);

		// Bea has fewer cups: hers is the last row, whose context menu removes her.
		screens = Play(al, OpenCommunity + "click btnTabFriends\nwait 8\nscreen\nclick btnContextMenu\nwait 1\nclick btnRemove\nwait 5\nscreen\n");
		Assert.Contains("Row(Clone)/labelName [UILabel] \"Bea\"", screens[0]);
		Assert.DoesNotContain("Row(Clone)/labelName [UILabel] \"Bea\"", screens[1]);
		Assert.Contains("Row(Clone)/labelName [UILabel] \"Al\"", screens[1]);
		// The server's friend list for Al must drop Bea too, not only the screen.
		Assert.DoesNotContain("\"name\":\"Bea\"", Ask("social/friends", "hwid", Saved(al, "hardwareId")));
	}

	[Fact]
	public void MessagesAreListedWithAnUnreadBadgeAndAreReadAndDeleted()
	{
		string bea = NewDataDir();
		Play(bea, string.Format(Register, "Bea"));
		foreach (string name in new[] { "Zed", "Yo" })
		{
			// Zed and Yo exist only on the server, with the hwid doubling as the name. Each sends
			// Bea a friend request, which she receives as a message.
			Ask("social/profile", "hwid", name, "name", name);
			Ask("social/friends/add", "hwid", name, "friend", Saved(bea, "hardwareId"));
		}
		// The newest message (Yo's) is listed first: the last row and the last delete button are Zed's.
		string[] screens = Play(bea, "click btnBack\nwait 3\nscreen\nclick btnCommunity\nwait 5\nclick btnTabMessages\nwait 3\nscreen\n" +
			"click CommunityMsgRow(Clone)\nwait 2\nscreen\nclick btnDelete\nwait 3\nscreen\n");
		// Two unread requests put 2 on the community button's badge before the window is opened.
		Assert.Contains("btnCommunity/_notificationItem/labelCount [UILabel] \"2\"", screens[0]);
		Assert.Contains("CommunityMsgRow(Clone)/Name [UILabel] \"Yo\"", screens[1]);
		Assert.Contains("CommunityMsgRow(Clone)/Name [UILabel] \"Zed\"", screens[1]);
		Assert.DoesNotContain("RequestFriendTextRead", screens[1]);
		Assert.DoesNotContain("noMessageLabel", screens[1]);
		// Opening a row marks that message read: a read text appears and the tab badge drops from
		// 2 to 1.
		Assert.Contains("RequestFriendTextRead [UILabel] \"wants to be your friend\"", screens[2]);
		Assert.Contains("btnTabMessages/badge/labelCount [UILabel] \"1\"", screens[2]);
		Assert.DoesNotContain("\"Zed\"", screens[3]);
		Assert.Contains("CommunityMsgRow(Clone)/Name [UILabel] \"Yo\"", screens[3]);
		// The deletion reaches the server: only Yo's message is left there.
		string left = Ask("messages", "hwid", Saved(bea, "hardwareId"));
		Assert.DoesNotContain("Zed", left);
		Assert.Contains("Yo", left);

		// After a restart, the community button's badge counts the one message left.
		screens = Play(bea, "click btnBack\nwait 3\nscreen\n");
		Assert.Contains("btnCommunity/_notificationItem/labelCount [UILabel] \"1\"", screens[0]);
	}

	[Fact]
	public void APostedPhotoShowsInMySharedPhotosAndInThePublicFeedOnceVerified()
	{
		string al = NewDataDir(), bea = NewDataDir();
		Play(al, string.Format(Register, "Al"));
		Play(bea, string.Format(Register, "Bea"));
		// The picture picked from the gallery in PostPhoto is this file. The variable is cleared
		// right after the run so later tests pick nothing.
		Environment.SetEnvironmentVariable("GAME_PICKED_IMAGE", PickedImage());
		string[] screens = Play(al, PostPhoto + "screen\n");
		Environment.SetEnvironmentVariable("GAME_PICKED_IMAGE", null);
		Assert.Contains("PopUpOkView(Clone)/labelTitleMsg [UILabel] \"Photo posted\"", screens[0]);
		string photos = Ask("social/photos", "player", Saved(al, "hardwareId"));
		Assert.Contains("\"description\":\"Sunset at sea\"", photos);
		Assert.Contains("\"friendsOnly\":false", photos);
		string feed = "click btnMorePackages\nwait 3\nclick btnSocialPackages\nwait 5\nscreen\n";
		// Takes the text between the first ':' and the first ',' of the reply as the photo id; a
		// reply starting [{"id":42, gives 42. It relies on the id being the first field.
		string id = photos.Substring(photos.IndexOf(':') + 1, photos.IndexOf(',') - photos.IndexOf(':') - 1);
		// A rejected photo stays out of another player's feed; verifying it afterwards makes it
		// appear.
		Ask("social/admin/reject", "id", id);
		Assert.DoesNotContain("SocialPhotoItem(Clone)", Play(bea, feed)[0]);

		Ask("social/admin/verify", "id", id);
		Assert.Contains("StoreSocialSectionSet(Clone)/SocialPhotoItem(Clone) [", Play(bea, feed)[0]);
		screens = Play(al, OpenCommunity + "click btnTabMessages\nwait 3\nscreen\nclick btnSharedPhoto\nwait 5\nscreen\n");
		// Al's message list keeps the rejection, with its rejected icon, after the later verify.
		Assert.Contains("CommunityMsgRowInfoSharedPhoto(Clone)/RejectPhoto [UISprite] icon_rejected", screens[0]);
		Assert.Contains("SocialPhotosView(Clone)/Window/ViewTitle [UILabel] \"Shared photos: 1\"", screens[1]);
		Assert.Contains("Table/SocialPhotosItem(Clone)/picView [", screens[1]);
	}

	[Fact]
	public void ASharedPhotoShowsItsCommentsTakesAndDeletesOneIsLikedAndItsOwnerGetsAMessage()
	{
		string al = NewDataDir(), bea = NewDataDir();
		Play(al, string.Format(Register, "Al"));
		Play(bea, string.Format(Register, "Bea"));
		Environment.SetEnvironmentVariable("GAME_PICKED_IMAGE", PickedImage());
		Play(al, PostPhoto);
		Environment.SetEnvironmentVariable("GAME_PICKED_IMAGE", null);
		string photos = Ask("social/photos", "player", Saved(al, "hardwareId"));
		string id = photos.Substring(photos.IndexOf(':') + 1, photos.IndexOf(',') - photos.IndexOf(':') - 1);
		Ask("social/admin/verify", "id", id);

		// Bea opens the verified photo from the feed. Screen 0 is before any change, screen 1
		// after her comment and like, screen 2 after she deletes the comment.
		string[] screens = Play(bea, "click btnMorePackages\nwait 3\nclick btnSocialPackages\nwait 5\nclick SocialPhotoItem(Clone)\nwait 5\nscreen\n" +
			"type InputComments Lovely colours\nclick BtnAddComment\nwait 5\nclick BtnLike\nwait 5\nscreen\nclick btnDelete\nwait 5\nscreen\n");
		Assert.Contains("InfoSharingPhotoView(Clone)/Window/NameLabel [UILabel] \"Al\"", screens[0]);
		Assert.Contains("Window/DescriptionLabel [UILabel] \"Sunset at sea\"", screens[0]);
		Assert.Contains("Comments/NoCommentsLabel [UILabel] \"No comments yet\"", screens[0]);
		Assert.Contains("CommentItem(Clone)/labelName [UILabel] \"Bea\"", screens[1]);
		Assert.Contains("CommentItem(Clone)/labelComment [UILabel] \"Lovely colours\"", screens[1]);
		Assert.Contains("Window/CountLikesLabel [UILabel] \"1\"", screens[1]);
		Assert.Contains("LikeToggle/Liked [UISprite] icon_liked", screens[1]);
		Assert.DoesNotContain("CommentItem(Clone)", screens[2]);
		// The server holds no comments after the delete, while the like is kept.
		Assert.Equal("[]", Ask("social/comments", "id", id));
		Assert.Contains("\"likes\":1", Ask("social/photo", "id", id));

		screens = Play(al, OpenCommunity + "click btnTabMessages\nwait 3\nscreen\n");
		Assert.Contains("CommunityMsgRowInfoSharedPhoto(Clone)/labelUneadMsg [UILabel] \"New comment on your photo\"", screens[0]);
		// Al's data folder holds the photo's cover under
		// Community/SharedContent/hardwareId/Covers, named by the photo id.
		Assert.True(File.Exists(Path.Combine(al, "Community/SharedContent", Saved(al, "hardwareId"), "Covers/cover_" + id + ".jpg")));
	}

	[Fact]
	public void AnotherPlayersSharedPhotoIsDownloadedIntoTheSocialSetAndPlayed()
	{
		string al = NewDataDir(), bea = NewDataDir();
		Play(al, string.Format(Register, "Al"));
		Environment.SetEnvironmentVariable("GAME_PICKED_IMAGE", PickedImage());
		Play(al, PostPhoto);
		Environment.SetEnvironmentVariable("GAME_PICKED_IMAGE", null);
		string photos = Ask("social/photos", "player", Saved(al, "hardwareId"));
		// Verified first, so the photo is in the feed when Bea looks.
		Ask("social/admin/verify", "id", photos.Substring(photos.IndexOf(':') + 1, photos.IndexOf(',') - photos.IndexOf(':') - 1));

		// BtnDownload puts the picture into the SocialPictures set that screen 0 shows; btnPlay
		// and BtnDoPuzzle then start a game on it, and screen 1 is taken inside that game.
		string[] screens = Play(bea, "click btnMorePackages\nwait 3\nclick btnSocialPackages\nwait 5\nclick SocialPhotoItem(Clone)\nwait 5\nclick BtnDownload\nwait 8\nscreen\n" +
			"click btnPlay\nwait 2\nclick SelectorDifficultyView(Clone)/BtnDoPuzzle\nwait 5\nscreen\n");
		Assert.Contains("labelPackageName [UILabel] \"Set \"Shared pictures\"\"", screens[0]);
		Assert.Contains("Grid/SocialPageItem(Clone)/TexturesContainer/packageTexture [", screens[0]);
		// The first downloaded picture is file _1, while its save is named with index 0: file
		// names count from 1 and picture indexes from 0.
		Assert.True(File.Exists(Path.Combine(bea, "Textures/Packages/SocialPictures/SocialPictures_1.jpg")));
		Assert.Contains("UI Root/Toolbar/btnOpenGameMenu [", screens[1]);
		Assert.NotEmpty(Directory.GetFiles(Path.Combine(bea, "Saves"), "SocialPictures_0_*"));
	}

	[Fact]
	public void InviteFriendsHandsTheInvitationTextToTheShareIntent()
	{
		var log = new StringWriter();
		TextWriter stderr = Console.Error;
		// The share text is caught from standard error. The real stream is restored in finally, so
		// later tests write to it even if Play throws.
		Console.SetError(log);
		try
		{
			Play(NewDataDir(), OpenCommunity + "click btnInviteFriends\nwait 1\n");
		}
		finally
		{
			Console.SetError(stderr);
		}
		Assert.Contains("Share: Let's solve jigsaw puzzles together! Find me in the community.", log.ToString());
	}

	[Fact]
	public void FacebookLoginWithoutASignedInAccountLeavesTheRegisterForm()
	{
		string data = NewDataDir();
		string[] screens = Play(data, OpenCommunity + "click btnBigFBLogIn\nwait 5\nscreen\n");
		// With no account signed in, the login leaves no loading overlay and keeps the register
		// form. No profile is made, and fid stays empty in player.xml.
		Assert.DoesNotContain("LoadingOverlayView", screens[0]);
		Assert.Contains("RegisterForm/btnBigFBLogIn [", screens[0]);
		Assert.Contains("RegisterForm/btnSave [", screens[0]);
		Assert.DoesNotContain("MyAccount/", screens[0]);
		Assert.Equal("", Saved(data, "fid"));
	}
}
