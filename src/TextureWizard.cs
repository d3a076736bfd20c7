/*
 * Cuts a puzzle image into pieces by erasing alpha along jigsaw-shaped borders in one shared
 * static pixel buffer. LoadTexture crops and rescales the source. StartTexturePreparation seeds
 * the random generator, builds the mapping helper and pulls the pixels into _pixels.
 * IncrementalPreparation is then called repeatedly, one cell border per call, until it finalizes
 * by flood-filling, bevelling and splitting the pixels into mapped textures. All state is static,
 * so only one preparation runs at a time, in that order.
 */
using UnityEngine;
using System.IO;

public static class TextureWizard
{
	public const float opacityTreshold = 0.5f;
	public const float wooWidth = 2.0f;
	public const int minPieceSize = 4;
	public const float bevelPercentage = 0.002f;

	public static Texture2D originalTexture;
	public static Texture2D[] mappedTextures;
	public static IntVector2 mappedTexturesCount = new IntVector2(1, 1);
	public static IntVector2[] mappingOffsets;

	public static float wooSegmentLength = 2.0f;

	static Texture2D _blankTexture;

	public static TextureMappingHelper helper;

	public static int wooSegments;

	// step-by-step generation
	private static int _xPieces, _yPieces;
	private static int _seed, _bevelRange = 0;
	private static int stepsDone = 1, stepsTotal = 1;
	private static bool finished = false;
	private static Color32[] _pixels;
	private static int shift, x, y, border;
	private static int _w, _h;

	/// <summary>
	/// E.g. a 4x3 grid gives 24 steps, so after 6 steps this reads 0.25.
	/// </summary>
	public static float PreparationProgress
	{
		get
		{
			return (float)stepsDone / (float)stepsTotal;
		}
	}

	public static int GetSegmentIndex(int pieceId)
	{
		return helper.GetSegmentIndex(pieceId);
	}

	public static Texture2D getSegmentTexture(int pieceId)
	{
		return mappedTextures[GetSegmentIndex(pieceId)];
	}

	public static void Reset()
	{
		finished = false;
		stepsDone = 0;
		stepsTotal = 1;
	}

	public static void Dispose()
	{
		_pixels = new Color32[1];
		Object.Destroy(originalTexture);
		originalTexture = null;
		for (int i = 0; i < mappedTextures.Length; ++i)
		{
			Object.Destroy(mappedTextures[i]);
			mappedTextures[i] = null;
		}
		mappedTextures = new Texture2D[] {};
	}

	public static void LoadTexture(Texture2D victimTexture)
	{
		originalTexture = victimTexture.Crop( PuzzleGrid.X, PuzzleGrid.Y );
		TextureScale.Bilinear(originalTexture, PuzzleGrid.ScaledGridPixelWidth, PuzzleGrid.ScaledGridPixelHeight);
	}

	public static void StartTexturePreparation(float overlap, int seed)
	{
		// Every Bezier offset comes from UnityEngine.Random, so the same seed and grid give the
		// same cut shapes.
		Random.InitState(_seed = seed);

		helper = new TextureMappingHelper(
			PuzzleGrid.X, PuzzleGrid.Y, overlap
		);
		// Curve sample count is half the piece size, e.g. 50 for a 100-pixel piece.
		wooSegments = (int)(helper.pieceSize / 2f);

		_xPieces = PuzzleGrid.X;
		_yPieces = PuzzleGrid.Y;
		shift = helper.ExtraSize * 2;
		// E.g. a 1080-wide screen gives round(2.16) = 2; 2560 gives 5, capped at 4.
		_bevelRange = System.Math.Min(4, Mathf.RoundToInt(bevelPercentage * Screen.currentResolution.width));

		// border starts at -1 so the first IncrementalPreparation call lands on border 0 of cell
		// (0,0).
		x = 0; y = 0; border = - 1;
		_w = helper.Width;
		_h = helper.Height;

		stepsDone = 0;
		stepsTotal = PuzzleGrid.X * PuzzleGrid.Y * 2;

		helper.ExtractPixels(ref _pixels, originalTexture);
	}

	public static void FinalizePreparation()
	{
		finished = true;

		var puzzleFilled = helper.getPieceStart(1, 1) - new Vector2(helper.ExtraSize, helper.ExtraSize);
		_pixels = TextureManipulation.PuzzleFloodFillTexture(_pixels, _w, _h, (int)puzzleFilled.x, (int)puzzleFilled.y, opacityTreshold);
		new TextureBevelEffect(_w, _h, _bevelRange)
				.IgnoreRegions(new IntVector2(helper.ExtraSize, helper.ExtraSize), helper.RawPieceSize, shift)
				.Apply(ref _pixels);

		// Textures are built only after every cut, the fill and the bevel are applied; _pixels is
		// released afterwards.
		mappedTextures = helper.InjectPixels(_pixels);
		originalTexture.Apply();

		_pixels = null;
	}

	/// <summary>
	/// border runs fastest, then y, then x: on a 2x2 grid the ninth call finalizes and returns
	/// true, after which finished makes every call return false.
	/// </summary>
	public static bool IncrementalPreparation()
	{
		if (!finished)
		{
			border++;
			if (border > 1) { border = 0; y++; }
			if (y >= _yPieces) { y = 0; x++; }
			if (x >= _xPieces) {
				FinalizePreparation();
				return true;
			}
			IncrementalCut();
		}
		return false;
	}

	static void IncrementalCut()
	{
		// Cells with no edge to cut still count a step, so progress reaches stepsTotal.
		if (helper.doNeedBorder(x, y, border))
		{
			var start = helper.getBorderStart(x, y, border);
			// The curve spans the piece plus the overlap at both ends plus one pixel.
			var dl = 2 * TextureMappingHelper.BordersOverlap;
			var bezierParams = GenerateBezierParams(
				helper.pieceSize + dl + 1, helper.ExtraSize, (int)start.x, (int)start.y,
				border, Random.seed, x + y + border
			);
			CreateBorderPaths(bezierParams);
		}
		stepsDone++;
	}

	static void CreateBorderPaths(Vector2[] bezierParams)
	{
		var dl = 2 * TextureMappingHelper.BordersOverlap;
		Vector2[] mainPath = new Vector2[wooSegments + 1];
		for (int i = 0; i <= wooSegments; i++)
		{
			float t = ((float)i / wooSegments);
			mainPath[i] = Bezier.xCurve(t, bezierParams);
		}
		mainPath = ReducePath(mainPath);
		// A copy of the path is offset by shift - dl across the edge, along y for border 0 and
		// along x for border 1; both paths are erased, with their partial-alpha runs on opposite
		// sides.
		var bluePath = MoveParams(
			mainPath,
			border == 0 ? 0 : shift - dl,
			border == 1 ? 0 : shift - dl
		);
		// Pieces under minPieceSize pixels skip the widening; otherwise interior points move 1.6
		// units along the bisector, opposite ways for the two paths, and endpoints move by
		// ExtensionShift.
		if (helper.pieceSize >= minPieceSize)
		{
		float magnitute = 1.6f;
			ExtendPath(ref mainPath, magnitute, false);
			ExtendPath(ref bluePath, magnitute, true);
		}

		WuPath(mainPath, Color.clear);
		WuPath(bluePath, Color.clear, false);
	}

	/// <summary>
	/// Keeps the first two points and the last one. It also keeps each point that turns over 5
	/// degrees from the previous kept segment, or lies wooSegmentLength or more from the last kept
	/// point; e.g. a straight run sampled every 0.5 keeps every fourth point.
	/// </summary>
	static Vector2[] ReducePath(Vector2[] path)
	{
		int left = 0;
		var cache = new Vector2(0, 0);
		float angle = 0, maxAngle = 5;
		bool add; int newSize = 1;
		var newPath = new Vector2[path.Length];
		newPath[0] = path[0];
		for (int i = left; i < path.Length - 1; i++)
		{
			angle = Vector2.Angle(path[i + 1] - path[left], cache);
			add = (i == path.Length - 2);
			add = add || (left == 0);
			add = add || (angle > maxAngle || (path[left] - path[i + 1]).magnitude >= wooSegmentLength);
			if (add)
			{
				cache = path[i + 1] - path[left];
				left = i + 1;
				newPath[newSize++] = path[i + 1]; 
			}
		}
		System.Array.Resize(ref newPath, newSize);
		return newPath;
	}

	static void ExtendPath(ref Vector2[] path, float magnitude, bool shifted)
	{
		var last = path.Length - 1;
		float border = (shifted) ? -1 : 1;
		for (int i = 0; i <= last; i ++)
		{
			if (i == 0)
			{
				path[i] += ExtensionShift(true, shifted) * magnitude;
			} else
			if (i == last)
			{
				path[i] += ExtensionShift(false, shifted) * magnitude;
			} else
			{
				path[i] += Bissect(path[i - 1], path[i], path[i + 1]) * border * magnitude;
			}
		}
	}

	static Vector2 ExtensionShift(bool start, bool shifted)
	{
		// Uses the static border field. E.g. start, border 1, shifted: (-1,1) rotates to (1,1),
		// then its x flips, giving (-1,1).
		var direction = start ? new Vector2(-1, 1) : new Vector2(1, 1);
		if (border != 0)
		{
			direction = new Vector2(direction.y, -1 * direction.x);
		}
		if (shifted)
		{
			direction = new Vector2(
				border == 0 ? direction.x : -1 * direction.x,
				border == 0 ? -1 * direction.y : direction.y
			);
		}
		return direction;
	}

	/// <summary>
	/// Unit bisector at v2, negated when the cross product of the two unit vectors is positive so
	/// it keeps a consistent side; collinear points give a zero vector, leaving straight stretches
	/// in place.
	/// </summary>
	static Vector2 Bissect(Vector2 v1, Vector2 v2, Vector2 v3)
	{
		var toPrevious = (v1 - v2).normalized;
		var toNext = (v3 - v2).normalized;
		float angle = Vector2.Angle(v2 - v1, toNext);
		if (Vector3.Cross(toPrevious, toNext).z > 0)
		{
			angle = 360 - angle;
		}
		float sign = (angle > 180) ? -1 : 1;
		return sign * (toPrevious + toNext).normalized;
	}

	public static void WuPath(Vector2[] path, Color color, bool ltr = true)
	{
		// Only the last segment gets addEnd 1, which widens its pixel range by one so the final
		// endpoint is reached.
		int len = path.Length - 1;
		for (int i = 0; i < len; i ++)
		{
			WuLine(path[i], path[i + 1], color, (i + 1 == len) ? 1 : 0, ltr);
		}
	}

	public static void WuLine(Vector2 start, Vector2 end, Color color, int addEnd, bool ltr)
	{
		// The longer axis becomes main so the slope stays within [-1, 1] and each main-axis pixel
		// gets one run.
		if (Mathf.Abs(start.x - end.x) >= Mathf.Abs(start.y - end.y))
		{
			WuLine(start, end, color, 0, 1, addEnd, ltr);
		} else
		{
			WuLine(start, end, color, 1, 0, addEnd, ltr);
		}
	}

	/// <summary>
	/// Each main-axis step erases pixels from the line's exact position until two units of alpha
	/// are spent; e.g. s = 10.3 stepping upward erases y 10 at 0.7, then 11 and 12 fully.
	/// </summary>
	public static void WuLine(Vector2 start, Vector2 end, Color color, int main, int sec, int addEnd, bool outerLeft)
	{
		float m = (end[sec] - start[sec]) / (end[main] - start[main]);
		float b = start[sec] - (m * start[main]);

		int positionChange = (outerLeft) ? +1 : -1;
		int p, p2;

		if (start[main] <= end[main])
		{
			p = Mathf.RoundToInt(start[main]);
			p2 = Mathf.RoundToInt(end[main] + addEnd);
			positionChange = (main < sec) ? positionChange : -positionChange;
		} else
		{
			p = Mathf.RoundToInt(end[main]);
			p2 = Mathf.RoundToInt(start[main] + addEnd);
			positionChange = (main < sec) ? -positionChange : positionChange;
		}

		for (int x = p; x <= p2; ++x)
		{
            float remainder = 2;
            float s = b + (x * m);
            int y = (positionChange > 0) ? Mathf.FloorToInt(s) : Mathf.CeilToInt(s);
				
			float fraction = Mathf.Abs(s - y);
            bool fancyPoint = true;
            while (remainder > 0)
            {
                float alpha = fancyPoint ? 1 - fraction : 1;
                Vector2 position = (sec > main) ? new Vector2(x, y) : new Vector2(y, x);
                Point(position, color, alpha);

                remainder -= alpha;
                y += positionChange;
                fancyPoint = false;
            }
		}
	}

	public static void Point(Vector2 position, Color color, float alpha)
	{
		if (position.x >= 0 && position.x < (_w) && position.y >= 0 && position.y < (_h))
		{
			Point(_position(position), color, alpha);
		}
	}

	public static void Point(int position, Color color, float alpha)
	{
		// Alpha is lerped toward 0 by alpha; e.g. a = 255 with alpha 0.7 becomes 76 after byte
		// truncation of 76.5.
		_pixels[position].a = (byte)Mathf.Lerp(_pixels[position].a, 0, alpha);
	}

	static int _position(Vector2 position)
	{
		// Row-major index where only y is rounded and x is truncated by the cast; e.g. (3, 2) with
		// _w 100 gives 203.
		return (int)Mathf.Clamp(Mathf.RoundToInt(position.y) * _w + position.x, 0, _w * _h - 1);
	}


	/// <summary>
	/// Builds a 13-point knob curve from (0,0) to (1,0), shifted by deltaX in [-0.1, 0.1] and
	/// deltaY in [-0.4, -0.2], with every y doubled and mirrored when flip % 4 &gt;= 2. It is then
	/// scaled, rotated -90 degrees per rotation step and moved; here _w and _h shadow the static
	/// fields.
	/// </summary>
	private static Vector2[] GenerateBezierParams(int _w, int _h, int _x, int _y, int rotation, int flip, int seed)
	{
		float deltaX = (Random.value - 0.5f) * 0.2f;
		float deltaY = - 0.2f - Random.value * 0.2f;
		Vector2[] bezierParams = new Vector2[]
		{
			new Vector2(0,		  0),
			new Vector2(0.25f + deltaX,	deltaY),
			new Vector2(0.9f + deltaX,	 deltaY),
			new Vector2(deltaX,		0.1f + deltaY),

			new Vector2(0.2f + deltaX,	0.73f + deltaY),
			new Vector2(0.2f + deltaX,	0.73f + deltaY),
			new Vector2(0.5f + deltaX,	0.73f + deltaY),
			new Vector2(0.8f + deltaX,	0.73f + deltaY),

			new Vector2(0.8f + deltaX,	0.73f + deltaY),
			new Vector2(1 + deltaX,		0.1f + deltaY),
			new Vector2(0.1f + deltaX,	 deltaY),
			new Vector2(0.75f + deltaX,	 deltaY),

			new Vector2(1,		  0),
		};
		for (int i = 0; i < bezierParams.Length; ++i)
			bezierParams[i].y *= 2;
		if (flip % 4 >= 2)
			bezierParams = FlipParamsY(bezierParams);
		bezierParams = ScaleParams(bezierParams, _w, _h);
		bezierParams = RotateParams(bezierParams, - 90 * rotation);
		bezierParams = MoveParams(bezierParams, _x, _y);
		return bezierParams;
	}

	private static Vector2[] FlipParamsY(Vector2[] arrayParams)
	{
		Vector2[] flippedParams = new Vector2[arrayParams.Length];
		for (int i = 0; i < arrayParams.Length; ++i) {
			flippedParams[i] = new Vector2(arrayParams[i].x, - arrayParams[i].y);
		}
		return flippedParams;
	}

	private static Vector2[] MoveParams(Vector2[] arrayParams, int _x, int _y)
	{
		Vector2[] movedParams = new Vector2[arrayParams.Length];
		for (int i = 0; i < arrayParams.Length; ++i) {
			movedParams[i] = new Vector2(arrayParams[i].x + _x, arrayParams[i].y + _y);
		}
		return movedParams;
	}

	private static Vector2[] RotateParams(Vector2[] arrayParams, float degree)
	{
		for (int i = 0; i < arrayParams.Length; ++i) {
			arrayParams[i] = arrayParams[i].Rotate(degree);
		}
		return arrayParams;
	}

	private static Vector2[] ScaleParams(Vector2[] arrayParams, int _w, int _h)
	{
		for (int i = 0; i < arrayParams.Length; ++i) {
			arrayParams[i].x *= _w;
			arrayParams[i].y *= _h;
		}
		return arrayParams;
	}

	public static Texture2D GetBlankTexture()
	{
		if (_blankTexture == null)
			_blankTexture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
		return _blankTexture;
	}


	public static void SaveTex(Texture2D texture)
	{
		// Writes the texture as PNG to Atlases/<name>.png under persistentDataPath, creating the
		// folder and overwriting any existing file.
		if (!Directory.Exists(Application.persistentDataPath + "/Atlases")) {
			Directory.CreateDirectory(Application.persistentDataPath + "/Atlases");
		}

		FileStream fs = new FileStream(
			Application.persistentDataPath + "/Atlases/" + texture.name + ".png",
			FileMode.Create
		);
		try
		{
			BinaryWriter writer = new BinaryWriter(fs);
			writer.Write(texture.EncodeToPNG());
			writer.Close();
		}
		finally
		{
			fs.Close();
		}
	}

}
