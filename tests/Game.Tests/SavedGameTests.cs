/*
 * Tests how a puzzle's state is saved and read back. Open gives each test its own data folder,
 * loads a one-set content list and sets the picture and mode the way the menu would. The tests
 * then write a PuzzleState, either through SaveGameManager or straight to a file. After that they
 * read it back through SaveGameManager.GetState and compare the pieces as text.
 */
using System;
using System.IO;
using System.Linq;
using DLC;
using DLC.Marshalling;
using Profile.Saves;
using UnityEngine;
using Xunit;

public class SavedGameTests
{
	/// <summary>
	/// The content list has a single picture set, "Lakes", which the tests open by alias and index.
	/// </summary>
	const string ContentList = """
		{
			"success": true,
			"sections": [],
			"picture_sets": [ { "package_id": "Lakes", "name": "Lakes", "free_for_download": true, "availability": true, "item_id": "", "size": 3, "type": "REGULAR", "version": 1 } ],
			"banners": [], "trading_items": [], "bundles": [], "offers": [], "ribbons": [], "soundtracks": [], "string_sets": [],
			"networks": [], "backgrounds": [], "Localization": [], "Applications": []
		}
		""";

	// The picture the player opens, at the given difficulty, as the menu leaves it for the game scene.
	static Picture Open(int index, int mode)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
		Host.Reset();
		Content.Instance = ContentStoreParser.Parse(ContentList, new Content());
		// SaveGameManager makes the folder once a run; each test has a data folder of its own.
		Directory.CreateDirectory(URLManager.SavedGamesPath);
		GameState.LastPictureSetAlias = "Lakes";
		GameState.LastUsedPicture = Content.GetPictureByAliasAndIndex("Lakes", index);
		GameState.Mode = mode;
		return GameState.LastUsedPicture;
	}

	static string[] Pieces(PuzzleState state)
	{
		// A piece reads as "container:x,y@rotation", for example "0:3,0@90".
		return state.pieces.Select(p => p.container + ":" + p.position.x + "," + p.position.y + "@" + p.rotation).ToArray();
	}

	[Fact]
	public void SavedPuzzleIsReadBackAfterARestart()
	{
		Picture picture = Open(1, 0);
		PuzzleState state = SaveGameManager.GetState();
		state.seed = 1234;
		// Twelve pieces are made. The first eight are on the field at (i % 4 + 2, i / 4 - 1) with
		// rotation 90 * (i % 4); piece 5, for example, goes to (3, 0) at 90. The rest go in the
		// tray.
		state.pieces = Enumerable.Range(0, 12).Select(i => new PuzzlePieceState(i < 8 ? 0 : 1, new Vector2(i % 4 + 2, i / 4 - 1)) { id = i, rotation = 90 * (i % 4) }).ToArray();
		string[] saved = Pieces(state);
		SaveGameManager.Save();

		// Host.Reset drops the in-memory state, so what follows has to read from disk.
		Host.Reset();
		SaveInfoRegistry.Load();
		// The registry reports a started game for the picture with the flag false, but not with it
		// true.
		Assert.True(SaveInfoRegistry.HasStartedGame(picture, false));
		Assert.False(SaveInfoRegistry.HasStartedGame(picture, true));
		PuzzleState loaded = SaveGameManager.GetState();
		// A different object, with the same seed, grid and pieces, shows the state was read back
		// rather than kept.
		Assert.NotSame(state, loaded);
		Assert.Equal(1234, loaded.seed);
		Assert.Equal(new[] { 4, 3 }, new[] { loaded.x, loaded.y });
		Assert.Equal(saved, Pieces(loaded));
	}

	[Fact]
	public void SaveOfASmallerGridIsSpreadOverTheCurrentGrid()
	{
		Open(2, 0);
		Vector2[] field = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0), new Vector2(5, 5), Vector2.zero, Vector2.zero };
		// A 3x2 save with six pieces is written under the file name GetState looks for with
		// picture 2 in mode 0.
		new PuzzleState { x = 3, y = 2, pieces = field.Select((p, i) => new PuzzlePieceState(i < 4 ? 0 : 1, p) { id = i }).ToArray() }
			.Save(Path.Combine(URLManager.SavedGamesPath, "Lakes_2_0.save_v2"));

		PuzzleState state = SaveGameManager.GetState();

		Assert.Equal(new[] { 4, 3 }, new[] { state.x, state.y });
		// The state is widened to the 4x3 grid of mode 0 with twelve pieces. The list gives where
		// each piece ends.
		Assert.Equal(new[]
		{
			"0:0,0@0", "0:1,0@0", "0:2,0@0", "0:3,0@0",
			"1:0,0@0", "1:0,0@0", "1:0,0@0", "1:0,0@0",
			"0:5,6@0", "1:0,0@0", "1:1,1@0", "1:1,1@0"
		}, Pieces(state));
	}
}
