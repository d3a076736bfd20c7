/*
 * Each test starts the game with ProgramStart.Play on a new temporary data folder, runs a script
 * of wait, click and screen commands, and then checks the screen dumps it returns and the files
 * the game wrote into that folder. The helper puts a ten-second wait in front of every script, so
 * the loading scene has finished before the first command. Screens are indexed in the order the
 * script asks for them.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Store and content flows, run through the player's scenes and commands against the stand-in server;
// each screen ends with "--".
public class StoreJobsTests
{
	// One start of the game after the loading scene (ProgramStart); the last element holds the last URL the game opened.
	static string[] Play(string dataDir, string script, bool serverUp = true)
	{
		// A null server runs the game with no server to answer it.
		return ProgramStart.Play("wait 10\n" + script, dataDir, serverUp ? new Server.GameServer() : null);
	}

	[Fact]
	public void StoreShowsSectionsInOrderWithTilesCoversAndMarks()
	{
		string data = Directory.CreateTempSubdirectory("store-").FullName;
		string screen = Play(data, "click btnMorePackages\nwait 3\nscreen\n")[0];
		// IndexOf gives each section's position in the dump, so the test checks their order. For
		// example, banners at 120, new at 400 and classic at 900 pass, while a missing "New"
		// header gives -1 and fails.
		int banners = screen.IndexOf("StoreSection banners/Scroll/Grid/StoreBanner(Clone)/Banner/Image ["), news = screen.IndexOf("StoreSection new/Name [UILabel] \"New\""), classic = screen.IndexOf("StoreSection classic/Name [UILabel] \"Classic\"");
		Assert.True(banners >= 0 && news > banners && classic > news);
		// The free and paid marks are told apart by the sprite name on each package tile.
		Assert.Contains("StoreSection new/Grid/Package MountainLakes/spriteFree [UISprite] label_free", screen);
		Assert.Contains("StoreSection new/Grid/Package OldTowns/spritePaid [UISprite] label_paid", screen);
		Assert.Contains("StoreSection classic/Grid/Package CatClones/packageText [UILabel] \"Cat Clones\"", screen);
		Assert.DoesNotContain("labelLoading", screen);
		// Opening the store also downloads each set's cover into Textures/Packages/<alias>/Covers.
		Assert.True(File.Exists(Path.Combine(data, "Textures/Packages/MountainLakes/Covers/MountainLakes_1.jpg")));
	}

	[Fact]
	public void FreeSetDownloadsFromItsPreviewAndTheMenuOpensOnIt()
	{
		string data = Directory.CreateTempSubdirectory("store-").FullName;
		// The first screen is taken one second after the tap, while the download is still running.
		// The second is taken eight seconds later, after the set has loaded and the menu has moved
		// to it.
		string[] screens = Play(data, "click btnMorePackages\nwait 3\nclick Package MountainLakes\nwait 1\nscreen\nwait 8\nscreen\n");
		Assert.Contains("PreviewPackageView(Clone)/Content/labelPackageNameAndCount [UILabel] \"Set «Mountain Lakes»", screens[0]);
		Assert.Contains("PreviewPackageView(Clone)/Content/ProgressBar/Foreground [UISprite]", screens[0]);
		Assert.Contains("MainView(Clone)/labelPackageName [UILabel] \"Set \"Mountain Lakes\"\"", screens[1]);
		Assert.Contains("Description [UILabel] \"A lake below the snow line\"", screens[1]);
		Assert.DoesNotContain("PreviewPackageView", screens[1]);
		for (int i = 1; i <= 3; i++)
			Assert.True(File.Exists(Path.Combine(data, "Textures/Packages/MountainLakes/MountainLakes_" + i + ".jpg")));
	}

	[Fact]
	public void PaidSetLeadsToTheCrossPromoAndStaysLocked()
	{
		string data = Directory.CreateTempSubdirectory("store-").FullName;
		string[] screens = Play(data, "click btnMorePackages\nwait 3\nclick Package OldTowns\nwait 2\nscreen\nclick ApplicationTextureField(Clone)\nwait 1\nscreen\n");
		// Splitting on the path and subtracting one counts its occurrences. Two textures give
		// three pieces, so the count is 2.
		Assert.Equal(2, screens[0].Split("ScamView(Clone)/TexturesStorage/ApplicationTextureField(Clone)/Texture [UITexture]").Length - 1);
		Assert.DoesNotContain("ScamView", screens[1]);
		// With two screen commands, index 2 is the last-URL element, filled by the tap on the
		// application field.
		Assert.StartsWith("OpenURL market://details?id=org.example.", screens[2]);
		Assert.True(File.Exists(Path.Combine(data, "content/apps/word_garden.jpg")));
		// The paid set's pictures are not downloaded.
		Assert.False(File.Exists(Path.Combine(data, "Textures/Packages/OldTowns/OldTowns_1.jpg")));
	}
}
