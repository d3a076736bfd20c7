using System;
using System.IO;
using Xunit;

// Store cache and offer flows, run through the player's scenes and commands against the stand-in server;
// each screen ends with "--".
public class StoreCacheJobsTests
{
	[Fact]
	public void RefusedListOrServerDownLeavesTheCachedContent()
	{
		// A first start caches the server's content; a list without success and then the server down leave it in the store.
		string data = Directory.CreateTempSubdirectory("store-cache-").FullName;
		const string store = "wait 12\nclick btnMorePackages\nwait 3\nscreen\n";
		ProgramStart.Play("wait 10\n", data, new Server.GameServer());
		// The first start records the packed sets' version, so the next start does not copy them again.
		Assert.Contains("\"packages_version\"", File.ReadAllText(Path.Combine(data, "playerprefs.json")));
		string refused = ProgramStart.Play(store, data, new Server.GameServer { ListWithoutSuccess = true })[0];
		string down = ProgramStart.Play(store, data, null)[0];
		Assert.Contains("StoreSection new/Grid/Package OldTowns/packageText [UILabel] \"Old Towns\"", refused);
		Assert.Contains("StoreSection new/Grid/Package OldTowns/packageText [UILabel] \"Old Towns\"", down);
		Assert.Contains("<PictureSet Alias=\"OldTowns\"", File.ReadAllText(Path.Combine(data, "Content_v2.xml")));
	}

	[Fact]
	public void SpecialOffersAreLoadedFromTheServer()
	{
		// The offer view itself has no caller that shows it (MyAlbumViewController is only built without bonus views).
		string data = Directory.CreateTempSubdirectory("store-cache-").FullName;
		string screen = ProgramStart.Play("wait 10\nscreen\n", data, new Server.GameServer())[0];
		Assert.Contains("MainView(Clone)/labelPackageName", screen);
		string offers = Path.Combine(data, "content/specialOffer/savesOffers.xml");
		Assert.Contains("<Id>offer_bundle</Id>", File.ReadAllText(offers));
		// A save cut short, as when the app is killed while writing it, does not stop the next start.
		File.WriteAllText(offers, File.ReadAllText(offers).Substring(0, 100));
		screen = ProgramStart.Play("wait 10\nscreen\n", data, new Server.GameServer())[0];
		Assert.Contains("MainView(Clone)/labelPackageName", screen);
		Assert.Contains("<Id>offer_bundle</Id>", File.ReadAllText(offers));
	}
}
