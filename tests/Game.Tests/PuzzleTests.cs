/*
 * Tests the puzzle's grid and picture cutting directly, without the program's scenes or commands.
 * Field builds the minimum the game scene would give PuzzleGrid: fresh data and resource folders,
 * the UI root, a camera registered with a ServiceLocator, and an awoken Puzzle with a camera
 * controller. It then sets up a grid over the camera's whole view. Cut runs TextureWizard's
 * incremental preparation until it is done and returns the pixels of each cut piece. Dispose
 * clears the navigation stack after each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using Game.UI.GameControls;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test and calls Dispose after it, so every test's Puzzle
/// starts on an empty navigation stack.
/// </summary>
public class PuzzleTests : IDisposable
{
	// The awoken Puzzle set up the UI's navigation stack; leaving the scene takes it down.
	public void Dispose()
	{
		NavigationController.Dispose();
	}

	// What the game scene gives PuzzleGrid: the game camera through the awoken Puzzle, and a field of the whole view.
	static void Field(int x, int y, int mode, [CallerFilePath] string here = null)
	{
		// The resource folder is found relative to this source file through CallerFilePath.
		Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "../../src/Assets/Resources")));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
		Host.Reset();
		Content.Instance = new Content();
		var root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		new GameObject("Tips").AddComponent<LoadingTipsManager>();
		var cameraObject = new GameObject("Camera");
		cameraObject.tag = "MainCamera";
		// The camera object stays inactive until the ServiceLocator has its root and camera, so
		// the locator's Awake, which runs on activation, sees both.
		cameraObject.SetActive(false);
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 1f;
		ServiceLocator locator = cameraObject.AddComponent<ServiceLocator>();
		locator.root = root;
		locator.GameCamera = camera;
		cameraObject.SetActive(true);
		var puzzleObject = new GameObject("Puzzle");
		// The Puzzle object is also inactive while its camera controller and touch control are
		// set, so Puzzle's Awake finds them when the object is activated.
		puzzleObject.SetActive(false);
		Puzzle puzzle = puzzleObject.AddComponent<Puzzle>();
		puzzle.enabled = false;
		var cameraControl = new GameObject("GameCamera");
		cameraControl.SetActive(false);
		puzzle.GameCameraController = cameraControl.AddComponent<GameCameraController>();
		puzzle.GameCameraController.cameraTouch = cameraControl.AddComponent<CameraControlTouchNGUI>();
		puzzleObject.SetActive(true);
		GameState.Mode = mode;
		// The four viewport corners, mapped to world space, make a field that covers the whole
		// orthographic view, which is 2 units high.
		Vector3[] corners = new[] { new Vector3(0, 0), new Vector3(0, 1), new Vector3(1, 1), new Vector3(1, 0) }.Select(camera.ViewportToWorldPoint).ToArray();
		PuzzleGrid.init(corners, x, y);
	}

	[Fact]
	public void GridConvertsBetweenPieceIndexCellAndWorld()
	{
		Field(4, 3, 0);

		// An index is y * 4 + x, so cell (1, 2) gives index 9.
		Assert.Equal(new[] { 0, 3, 9, 11 }, new[] { PuzzleGrid.toIndex(0, 0), PuzzleGrid.toIndex(3, 0), PuzzleGrid.toIndex(1, 2), PuzzleGrid.toIndex(3, 2) });
		// Cells outside the 4x3 grid give -1.
		Assert.Equal(new[] { -1, -1, -1 }, new[] { PuzzleGrid.toIndex(4, 0), PuzzleGrid.toIndex(0, 3), PuzzleGrid.toIndex(-1, 1) });
		Assert.Equal(new Vector2(2, 1), PuzzleGrid.IndexToGridPosition(6));
		Vector2 cell = new Vector2(2, 1);
		Assert.Equal(6, PuzzleGrid.PositionToIndex(ref cell));
		// Corner and edge cells have only their neighbours inside the grid, so piece 0 has two and
		// piece 6 has four.
		Assert.Equal(new[] { 1, 4 }, PuzzleGrid.GetNeighbors(0).OrderBy(n => n));
		Assert.Equal(new[] { 2, 5, 7, 10 }, PuzzleGrid.GetNeighbors(6).OrderBy(n => n));
		Assert.Equal(new[] { 7, 10 }, PuzzleGrid.GetNeighbors(11).OrderBy(n => n));

		Vector2 centre = PuzzleGrid.WorldPositionToGridPosition(ref cell);
		Vector2 next = new Vector2(3, 1);
		// Cells next to each other lie PieceSize apart in world x, to four decimal places.
		Assert.Equal(PuzzleGrid.PieceSize, PuzzleGrid.WorldPositionToGridPosition(ref next).x - centre.x, 4);
		Vector2 near = centre + new Vector2(0.4f, -0.4f) * PuzzleGrid.PieceSize;
		// A point 0.4 of a piece away snaps back to its own cell.
		Assert.Equal(cell, PuzzleGrid.ClosestPoint(ref near));
		Vector2 outside = centre + new Vector2(3, 0) * PuzzleGrid.PieceSize;
		// A point three cells to the right of (2, 1) snaps to column 3 in mode 0.
		Assert.Equal(new Vector2(3, 1), PuzzleGrid.ClosestPoint(ref outside));

		GameState.Mode = 4;
		Assert.Equal(cell, PuzzleGrid.ClosestPoint(ref near));
		// In mode 4 the same point snaps to column 4.
		Assert.Equal(new Vector2(4, 1), PuzzleGrid.ClosestPoint(ref outside));
	}

	static Color32[][] Cut(Texture2D picture, int seed)
	{
		TextureWizard.LoadTexture(picture);
		TextureWizard.Reset();
		// Preparation runs in steps, and IncrementalPreparation returns true once the last step is
		// done.
		TextureWizard.StartTexturePreparation(0.25f, seed);
		while (!TextureWizard.IncrementalPreparation())
		{
		}
		return TextureWizard.mappedTextures.Select(t => t.GetPixels32()).ToArray();
	}

	[Fact]
	public void PictureIsCutIntoItsPiecesTheSameWayForTheSameSeed()
	{
		Field(4, 3, 0);
		// Each 50-pixel square of the picture has the colour of the piece it belongs to.
		var picture = new Texture2D(200, 150);
		// Pixel i lies at column i % 200 and row i / 200. Red is the 50-pixel column block times
		// 60 and green the row block times 80. Column 120, row 60, for example, gives red 120 and
		// green 80, the colour of piece 6.
		picture.SetPixels32(Enumerable.Range(0, 200 * 150).Select(i => new Color32((byte)(i % 200 / 50 * 60), (byte)(i / 200 / 50 * 80), 200, 255)).ToArray());
		picture.Apply();

		Color32[][] cut = Cut(picture, 7);

		for (int id = 0; id < 12; id++)
		{
			Texture2D segment = TextureWizard.getSegmentTexture(id);
			Rect rect = TextureWizard.helper.GetSpriteRect(id);
			// Each piece's sprite rect lies inside its segment texture.
			Assert.True(rect.x >= 0 && rect.x + rect.width <= segment.width && rect.y >= 0 && rect.y + rect.height <= segment.height);
			// Sprite rects count rows from the top, as NGUI atlases do.
			Color32[] piece = segment.GetPixels32();
			// The row is flipped so that v counts from the rect's top edge, matching rows stored
			// from the bottom.
			Func<float, float, Color32> at = (u, v) => piece[(segment.height - 1 - (int)(rect.y + v * rect.height)) * segment.width + (int)(rect.x + u * rect.width)];
			Assert.Equal(new Color32((byte)(id % 4 * 60), (byte)(id / 4 * 80), 200, 255), at(0.5f, 0.5f));
			// Some pixel near the rect's border is transparent, so the piece's outline is cut
			// rather than square.
			Assert.Contains(Enumerable.Range(0, 100), k => at(k / 100f, 0.02f).a == 0 || at(k / 100f, 0.98f).a == 0 || at(0.02f, k / 100f).a == 0 || at(0.98f, k / 100f).a == 0);
		}
		// The same seed cuts the same pixels, and a different seed cuts different ones.
		Assert.Equal(cut, Cut(picture, 7));
		Assert.NotEqual(cut, Cut(picture, 8));
	}
}
