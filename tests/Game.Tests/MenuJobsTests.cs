/*
 * Runs the main menu through scripted game sessions with no server, each on a fresh temp data
 * folder. It checks the screen dumps Play returns and the files the game leaves in the folder.
 * Several tests play twice on one folder, so the second run shows what survives a restart: page,
 * chosen set, sound setting and saves. Tests that need a gallery picture point GAME_PICKED_IMAGE
 * at a SeaShores file found through Resources() and clear it after the run.
 */
using System;
using System.IO;
using Xunit;
using static ProgramStart;

// Main menu flows, run through the player's scenes and commands; each screen ends with "--".
public class MenuJobsTests
{
	// One start of the game after the loading scene (ProgramStart), with no server.
	static string[] Play(string dataDir, string script)
	{
		// The wait 10 prefix lets the loading scene finish before the first command; null gives
		// the game no port.
		return ProgramStart.Play("wait 10\n" + script, dataDir, null);
	}

	// A fresh data folder whose settings say the menu's tutorial has been seen.
	static string NewDataDir()
	{
		string data = Directory.CreateTempSubdirectory("menu-").FullName;
		File.WriteAllText(Path.Combine(data, "playerprefs.json"), "{ \"tutorial_1\": 1 }");
		return data;
	}

	[Fact]
	public void ArrowsAndSwipeTurnPagesAndTheLastPictureIsRemembered()
	{
		string data = NewDataDir();
		// The first page has no left arrow. One right-arrow click and a drag of -700 on x reach a
		// page with no right arrow, and the left arrow goes back one page.
		string[] screens = Play(data, "screen\nclick btnRightArrow\nwait 1\nscreen\ndrag RegularPageItem(Clone) -700 0\nwait 1\nscreen\nclick btnLeftArrow\nwait 1\nscreen\n");
		Assert.DoesNotContain("btnLeftArrow [", screens[0]);
		Assert.Contains("btnLeftArrow [", screens[1]);
		Assert.Contains("btnRightArrow [", screens[1]);
		Assert.DoesNotContain("btnRightArrow [", screens[2]);
		Assert.Contains("btnRightArrow [", screens[3]);
		Assert.Contains("btnLeftArrow [", screens[3]);

		// The restart opens on the page left at the end rather than the first one, so both arrows
		// show.
		screens = Play(data, "screen\n");
		Assert.Contains("btnLeftArrow [", screens[0]);
		Assert.Contains("btnRightArrow [", screens[0]);
	}

	[Fact]
	public void DifficultyTogglesStartANewGameAndAStartedPictureOffersToContinue()
	{
		string data = NewDataDir();
		// Screen 0 shows the defaults: Mode4 checked and no progress bar. Mode2, rotation and the
		// tray toggle are switched on before BtnDoPuzzle starts the game.
		string[] screens = Play(data, "click btnPlay\nwait 1\nscreen\nclick Mode2\nclick BtnOnRotation\nclick disableUseTrayToggle\nscreen\nclick BtnDoPuzzle\nwait 2\n");
		Assert.Contains("Mode2/Label [UILabel] \"40\"", screens[0]);
		Assert.Contains("Mode4/Checked [", screens[0]);
		Assert.DoesNotContain("Progress/Foreground", screens[0]);
		Assert.Contains("Mode2/Checked [", screens[1]);
		Assert.Contains("BtnOnRotation/Checked [", screens[1]);
		Assert.Contains("disableUseTrayToggle/Checked [", screens[1]);
		Assert.DoesNotContain("Mode4/Checked [", screens[1]);
		// The save name follows the choices: CatClones_0, then 2 for Mode2, then _rotation because
		// BtnOnRotation was checked.
		Assert.True(File.Exists(Path.Combine(data, "Saves/CatClones_0_2_rotation.save_v2")));

		screens = Play(data, "click btnPlay\nwait 1\nscreen\n");
		// The started picture now shows progress on the mode it was played in.
		Assert.Contains("Mode2/Progress/Foreground [", screens[0]);
	}

	[Fact]
	public void MyPictureSetsPicksTheOtherSetAndTheMenuRebuildsOnIt()
	{
		string data = NewDataDir();
		// Each set row is named Package plus the set alias. Picking SeaShores closes
		// MyPictureSetsView and rebuilds the menu on that set, which a restart opens too.
		string[] screens = Play(data, "click btnOpenMyPackages\nwait 2\nscreen\nclick Package SeaShores\nwait 2\nscreen\n");
		Assert.Contains("Package CatClones/packageName [UILabel] \"Cat Clones\"", screens[0]);
		Assert.Contains("Package SeaShores/packageName [UILabel] \"Sea Shores\"", screens[0]);
		Assert.Contains("labelPackageName [UILabel] \"Set \"Sea Shores\"\"", screens[1]);
		Assert.DoesNotContain("MyPictureSetsView", screens[1]);

		screens = Play(data, "screen\n");
		Assert.Contains("labelPackageName [UILabel] \"Set \"Sea Shores\"\"", screens[0]);
	}

	[Fact]
	public void SettingsChangeTheLanguageAndKeepSoundAndMusicAcrossARestart()
	{
		string data = NewDataDir();
		// btnNextLang switches the menu to Russian. btnPrevLang goes back to English, and
		// soundToggle then turns sound off.
		string[] screens = Play(data, "click btnSettings\nwait 2\nclick btnNextLang\nwait 1\nscreen\nclick btnPrevLang\nclick soundToggle\nwait 1\nscreen\n");
		Assert.Contains("btnPlay/Label [UILabel] \"Играть\"", screens[0]);
		Assert.Contains("viewHolder/header [UILabel] \"Настройки\"", screens[0]);
		Assert.Contains("btnPlay/Label [UILabel] \"Play\"", screens[1]);
		Assert.Contains("viewHolder/header [UILabel] \"Settings\"", screens[1]);
		Assert.Contains("soundToggle/Checked [UISprite] sound_off", screens[1]);
		Assert.DoesNotContain("musicToggle/Checked", screens[1]);

		screens = Play(data, "click btnSettings\nwait 2\nscreen\n");
		Assert.Contains("soundToggle/Checked [UISprite] sound_off", screens[0]);
		// After a restart, sound is still off and music still on, and no btnRestartGame is listed.
		Assert.DoesNotContain("btnRestartGame", screens[0]);
		Assert.DoesNotContain("musicToggle/Checked", screens[0]);
	}

	[Fact]
	public void BackOnTheMenuAsksToQuitNoKeepsTheMenuYesEndsTheProgram()
	{
		// Escape opens the quit question on the menu. No closes it and keeps the menu; Yes after a
		// second Escape ends the program.
		string[] screens = Play(NewDataDir(), "key Escape\nwait 1\nscreen\nclick btnNo\nwait 1\nscreen\nkey Escape\nwait 1\nclick btnYes\nwait 1\nscreen\n");
		Assert.Contains("labelMsg [UILabel] \"Do you want to quit the game?\"", screens[0]);
		Assert.DoesNotContain("PopUpYesNoView", screens[1]);
		Assert.Contains("btnPlay [UISprite]", screens[1]);
		Assert.Equal(3, screens.Length);
	}

	[Fact]
	public void MyImagesAddsAPickedPhotoThatIsPlayableAndDeletesIt()
	{
		string data = NewDataDir();
		string photo = Path.Combine(data, "Textures/Packages/MyImages/MyImages_1.jpg");
		string openMyImages = "click btnOpenMyPackages\nwait 2\nclick MyPictureSetsPhotoItem(Clone)\nwait 2\nscreen\n";
		// The picked picture is a SeaShores file in StreamingAssets, beside the folder that
		// Resources() returns.
		Environment.SetEnvironmentVariable("GAME_PICKED_IMAGE", Path.Combine(Path.GetDirectoryName(Resources()), "StreamingAssets/Textures/Packages/SeaShores/SeaShores_2.jpg"));
		// Screen 0 is the first-photo pop-up, screen 1 the MyImages set after the gallery pick,
		// and screen 2 the difficulty selector after btnPlay.
		string[] screens = Play(data, openMyImages + "click btnGallery\nwait 3\nscreen\nclick btnPlay\nwait 1\nscreen\n");
		Environment.SetEnvironmentVariable("GAME_PICKED_IMAGE", null);
		Assert.Contains("PopUpFirstPhoto(Clone)/btnGallery [", screens[0]);
		Assert.Contains("labelPackageName [UILabel] \"Set \"MyImages\"\"", screens[1]);
		Assert.Contains("MyImagesPageItem(Clone) [", screens[1]);
		Assert.Contains("SelectorDifficultyView(Clone)/BtnDoPuzzle [", screens[2]);
		Assert.True(File.Exists(photo));

		// Deleting asks first. After Yes, the photo file is gone and the menu falls back to Cat
		// Clones with no MyImages page.
		screens = Play(data, openMyImages + "click btnDelete\nwait 1\nscreen\nclick btnYes\nwait 2\nscreen\n");
		Assert.Contains("MyImagesPageItem(Clone) [", screens[0]);
		Assert.Contains("labelMsg [UILabel] \"Delete this picture?\"", screens[1]);
		Assert.Contains("labelPackageName [UILabel] \"Set \"Cat Clones\"\"", screens[2]);
		Assert.DoesNotContain("MyImagesPageItem", screens[2]);
		Assert.False(File.Exists(photo));
	}

	[Fact]
	public void ARestartComesBackOnAPlayedPhotoWithItsSaveUntilThePhotoIsDeleted()
	{
		// SavesInfo.json names MyImages after a game on the photo was started and left, and stops
		// naming it once the photo is deleted.
		string data = NewDataDir(), saves = Path.Combine(data, "SavesInfo.json");
		Environment.SetEnvironmentVariable("GAME_PICKED_IMAGE", Path.Combine(Path.GetDirectoryName(Resources()), "StreamingAssets/Textures/Packages/SeaShores/SeaShores_2.jpg"));
		// Mode0 and BtnDoPuzzle start a game; btnOverlay, the game menu and btnExitToMenu then
		// leave it with its save kept.
		Play(data, "click btnOpenMyPackages\nwait 2\nclick MyPictureSetsPhotoItem(Clone)\nwait 2\nclick btnGallery\nwait 3\nclick btnPlay\nwait 2\n"
			+ "click Mode0\nclick BtnDoPuzzle\nwait 6\nclick btnOverlay\nclick btnOpenGameMenu\nwait 1\nclick btnExitToMenu\nwait 6\n");
		Environment.SetEnvironmentVariable("GAME_PICKED_IMAGE", null);
		// The next start opens on MyImages, the set last played.
		Assert.Contains("labelPackageName [UILabel] \"Set \"MyImages\"\"", Play(data, "screen\n")[0]);
		Assert.Contains("\"MyImages\"", File.ReadAllText(saves));
		Play(data, "click btnDelete\nwait 1\nclick btnYes\nwait 2\n");
		Assert.DoesNotContain("\"MyImages\"", File.ReadAllText(saves));
	}

	[Fact]
	public void ASavedSetThatDoesNotExistFallsBackToCatClones()
	{
		string data = NewDataDir();
		// Both the chosen set and the remembered page name a set that does not exist, with page 7.
		File.WriteAllText(Path.Combine(data, "playerprefs.json"), "{ \"tutorial_1\": 1, \"package_code\": \"NoSuchSet\", \"RegularPagesBuilderLastPictureSet\": \"NoSuchSet\", \"RegularPagesBuilderLastPictureIndex\": 7 }");
		string[] screens = Play(data, "screen\n");
		Assert.Contains("labelPackageName [UILabel] \"Set \"Cat Clones\"\"", screens[0]);
		// The fallback opens on the first page of CatClones (no left arrow) and writes CatClones
		// back as package_code.
		Assert.DoesNotContain("btnLeftArrow [", screens[0]);
		Assert.Contains("\"package_code\": \"CatClones\"", File.ReadAllText(Path.Combine(data, "playerprefs.json")));
	}
}
