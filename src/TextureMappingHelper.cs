/*
 * Lays out the puzzle picture as a grid of padded piece tiles and splits that layout into textures
 * no larger than MAX_TEXTURE_SIZE. Each piece's tile adds a margin of _extraSize on every side,
 * filled from the neighbouring picture pixels. Tiles are placed rawPieceSize apart, and the
 * margins on the outer border of the grid are trimmed. The calls go in this order: construct with
 * the grid size, ExtractPixels to build the padded array, InjectPixels to cut it into segment
 * textures, then GetSegmentIndex and GetSpriteRect to find each piece inside its segment.
 */
using UnityEngine;

/// <summary>
/// Calculates positional and sizing data of puzzle texture for puzzle generation.
/// </summary>
public class TextureMappingHelper
{
    private int _xCount;
    private int _yCount;
    private int _width;
    private int _height;
    private int _pieceSize;
	private int rawPieceSize;
    private int _extraSize;
    private int _piecesPerSegment;
    private IntVector2 _segmentsCount;
    private int[] _segmentOffsetX;
    private int[] _segmentOffsetY;
    private float _overlap;
    private static int _bordersOverlap = 0;

    /// <summary>
    /// Max texture size defined in SystemInfo, but limited to 1024
    /// </summary>
    public int MAX_TEXTURE_SIZE
    {
        // Stays at 1024 even on devices that allow larger textures.
        get { return Mathf.Min(SystemInfo.maxTextureSize, 1024); }
    }

    /// <summary>
    /// Total width of all puzzle pieces
    /// </summary>
    public int Width
    {
        get { return _width; }
    }

    /// <summary>
    /// Total height of all puzzle pieces
    /// </summary>
    public int Height
    {
        get { return _height; }
    }

    /// <summary>
    /// Size of every piece (width and height) (currently sqare puzzles expected)
    /// </summary>
    public int pieceSize
    {
        get { return _pieceSize; }
    }

    /// <summary>
    /// Margin width of every piece (currently margins can be only equal from all sides)
    /// </summary>
    public int ExtraSize
    {
        get { return _extraSize; }
    }

    /// <summary>
    /// Size of frame-wrapped texture instance (by sides)
    /// </summary>
    public int RawPieceSize
    {
        get { return rawPieceSize; }
    }

    /// <summary>
    /// Count of texture segments to generate
    /// </summary>
    public int SegmentsTotal
    {
        get { return _segmentsCount.square; }
    }

    /// <summary>
    /// Extra area for puzzle border textures overlapping instantiated puzzle.
    /// </summary>
    public static int BordersOverlap {
        get
        {
            return _bordersOverlap;
        }
    }

    /// <summary>
    /// Initializes TextureMappingHelper with specified field size and border surplus.
    /// 
    /// <param name="xCount">Puzzle width in pieces</param>
    /// <param name="yCount">Puzzle height in pieces</param>
    /// <param name="overlap">Pieces clamp range</param>
    /// </summary>
    public TextureMappingHelper (int xCount, int yCount, float overlap)
    {
        
        _overlap = overlap;

		_xCount = xCount;
		_yCount = yCount;

		// Every piece is square, with one size taken from PuzzleGrid.
		_pieceSize = PuzzleGrid.ScaledPiecePixelSize;

		// The margin is a fraction of the piece size; with piece size 100 and overlap 0.25 it is
		// 25, making rawPieceSize 150.
		_extraSize = (int) (pieceSize * _overlap);
		rawPieceSize = _pieceSize + 2 * _extraSize;

		// The division is between ints, so CeilToInt has nothing left to round: 1024 / 150 gives 6
		// pieces per segment.
		_piecesPerSegment = Mathf.CeilToInt(MAX_TEXTURE_SIZE / rawPieceSize);
        // Segments per axis round up, so 13 columns at 6 per segment need 3 segments.
        _segmentsCount = new IntVector2(Mathf.CeilToInt((_xCount / (float) _piecesPerSegment)), Mathf.CeilToInt((_yCount / (float) _piecesPerSegment)));

        // Full padded tiles minus the two trimmed outer margins; 13 columns of 150 give 13 * 150 -
        // 50 = 1900.
        _width = (_pieceSize + _extraSize * 2) * _xCount - 2 * _extraSize;
        _height = (_pieceSize + _extraSize * 2) * _yCount - 2 * _extraSize;
    }

    /// <summary>
    /// Check if additional texture for providen piece border 
    /// should be created or not
    /// 
    /// <param name="x">Position of puzzle piece on horizontal axe</param>
    /// <param name="y">Position of puzzle piece on vertical axe</param>
    /// <param name="border">Border position (from 0 to 3)</param>
    /// </summary>
    public bool doNeedBorder (int x, int y, int border)
    {
        // Border 0 is skipped on the last row and border 1 on the last column; every other case
        // returns true.
        return (border == 0 && y == _yCount-1) ||
               (border == 1 && x == _xCount-1) ? false : true;
    }

    /// <summary>
    /// Get border start of providen piece
    /// </summary>
    public Vector2 getBorderStart (int x, int y, int border)
    {
        // Offsets are added to the piece's core corner. With piece size 100, raw size 150 and zero
        // overlap, piece (1, 0) border 2 starts at (250, 0). Border values other than 0, 1 and 2
        // keep the core corner.
        Vector2 start = getPieceStart(x, y) - new Vector2(_bordersOverlap, _bordersOverlap);

        if (border == 0) // top
        {
            start.y += (_pieceSize + 2*_bordersOverlap);
        } 
        else if (border == 1) // corner
        {
            start.x += (_pieceSize + 2*_bordersOverlap);
            start.y += (_pieceSize + 2*_bordersOverlap);
        }
        else if (border == 2) // right
        {
            start.x += (_pieceSize + 2*_bordersOverlap);
        }

        return start;
    }

    /// <summary>
    /// Returns start position of piece
    /// </summary>
    /// <returns>The start.</returns>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public Vector2 getPieceStart (int x, int y)
    {
        // This is where the piece's unpadded area begins in the layout. Tile 1 is placed at 150 -
        // 25 = 125, so its core begins after the 25-pixel margin at 150, and tile 0 has no left
        // margin.
        return new Vector2(x*rawPieceSize, y*rawPieceSize);
    }

    /// <summary>
    /// Extract separated pixels for every puzzle piece
    /// </summary>
    /// <returns>Array of colors for provided texture</returns>
    /// <param name="dest">Destination array of pixels</param>
    /// <param name="src">Piece texture source (material or picture)</param>
    public void ExtractPixels (ref Color32[] dest, Texture2D src)
    {
        Color32[] srcPixels = src.GetPixels32();
        // dest is replaced with a fresh array of Width * Height; any array passed in is discarded.
        dest = new Color32[Width * Height];

        for (int x = 0; x < _xCount; x++)
        {
            for (int y = 0; y < _yCount; y++)
            {
                // source coordinates (extra space for texture)
                int startX = x * (pieceSize) - (x > 0 ? _extraSize : 0);
                int startY = y * (pieceSize) - (y > 0 ? _extraSize : 0);

                // Edge pieces drop the margin that would lie outside the picture, so they copy 125
                // pixels while inner pieces copy 150.
                int sizeX = (x == 0 || x == _xCount-1) ?
                    rawPieceSize - _extraSize :     // on corners
                    rawPieceSize;                   // in center

                int sizeY = (y == 0 || y == _yCount-1) ?
                    rawPieceSize - _extraSize :     // on corners
                    rawPieceSize;                   // in center

                // destination coordinates
                int destX = (x == 0 ? 0 : x * rawPieceSize - _extraSize);
                int destY = (y == 0 ? 0 : y * rawPieceSize - _extraSize);

                // copy pixels
                TextureManipulation.copyPixelsRegion(srcPixels, ref dest, startX, startY, sizeX, sizeY, src.width, destX, destY, Width);
            }
        }
    }

    /// <summary>
    /// Injects extracted pixels array into multiple Texture ones
    /// </summary>
    /// <param name="pixels">Array of pixels</param>
    public Texture2D[] InjectPixels (Color32[] pixels)
    {
        _segmentOffsetX = new int[_segmentsCount.x];
        _segmentOffsetY = new int[_segmentsCount.y];
        
        int xCounter = 0;
        int yCounter = 0;
        IntVector2 size = GetSegmentSize(xCounter, yCounter);

        Texture2D[] texture = new Texture2D[_segmentsCount.square];

        for (xCounter = 0; xCounter < _segmentsCount.x; xCounter++)
        {
            for(yCounter = 0; yCounter < _segmentsCount.y; yCounter++)
            {
                size = GetSegmentSize(xCounter, yCounter);
                
                // Segments are numbered row-major, the same way GetSegmentIndex computes them.
                int n = xCounter + yCounter * _segmentsCount.x;
                IntVector2 start = getSegmentStart(xCounter, yCounter);
                texture[n] = new Texture2D(size.x, size.y, TextureFormat.ARGB32, false);
                texture[n].wrapMode = TextureWrapMode.Clamp;
                // Cuts the segment's rectangle out of the padded layout, using Width as the row
                // stride.
                texture[n].SetPixels32(TextureManipulation.getPixelsRegion(pixels, start.x, start.y, size.x, size.y, Width));
                
                Debug.Log(string.Format("Created segment #{0} {1}x{2}, starting compression", n, texture[n].width, texture[n].height));
                
				// SaveTex receives the segment after its pixels are set but before Apply uploads
				// them.
				GeneratorAtlasPuzzle.SaveTex(texture[n]);
                texture[n].Apply();

                // vertical offset should be increased only within segments of the same col
                _segmentOffsetY[yCounter] = (yCounter == 0 ? 0 : _segmentOffsetY[yCounter-1]+size.y);
            }
            _segmentOffsetX[xCounter] = (xCounter == 0 ? 0 : _segmentOffsetX[xCounter-1]+size.x);
        }

        return texture;
    }

    /// <summary>
    /// Calculates segment size
    /// </summary>
    /// <returns>Segment size</returns>
    /// <param name="x">Segment position on horizontal axe.</param>
    /// <param name="y">Segment position on vertical axe.</param>
    public IntVector2 GetSegmentSize(int x, int y)
    {
        // Every segment holds _piecesPerSegment pieces except the last, which gets the remainder;
        // 13 columns at 6 per segment give 6, 6 and 1.
        int xSegmentPieces = Mathf.Min(_piecesPerSegment, x == 0 ? _xCount : _xCount - x * _piecesPerSegment);
        int ySegmentPieces = Mathf.Min(_piecesPerSegment, y == 0 ? _yCount : _yCount - y * _piecesPerSegment);

        // Pixel size is pieces times rawPieceSize, less the outer margin on the first and last
        // segment. With raw 150 and margin 25 this gives 875, 900 and 125, which sum to Width
        // 1900.
        return new IntVector2(
            xSegmentPieces*rawPieceSize - (x == 0 ? _extraSize : 0) - (x == _segmentsCount.x-1 ? _extraSize : 0),
            ySegmentPieces*rawPieceSize - (y == 0 ? _extraSize : 0) - (y == _segmentsCount.y-1 ? _extraSize : 0));
    }

    /// <summary>
    /// Calculate opengl-based rectangle for piece sprite
    /// </summary>
    /// <returns>Rectangle rect</returns>
    /// <param name="pieceId">Piece linear index</param>
    public Rect GetSpriteRect(int pieceId)
    {
        // Piece ids are row-major, so id 20 in a 13-wide grid is column 7, row 1.
        int pieceX = pieceId % _xCount;
        int pieceY = pieceId / _xCount;

        // opengl-space texture size
        int xSegment = Mathf.FloorToInt(pieceX / (float) _piecesPerSegment);
        int ySegment = Mathf.FloorToInt(pieceY / (float) _piecesPerSegment);
        
        // u is the piece's row within its segment. The next lines count rows from the other end,
        // so a piece with u = 0 in a 6-row segment is placed 5 * rawPieceSize up.
        int u = pieceY % _piecesPerSegment;
        // Only the last segment row holds the remainder; 9 rows at 6 per segment leave 3.
        int ySegmentPieces = (ySegment == _segmentsCount.y-1 ?
            (_yCount%_piecesPerSegment) : 
            _piecesPerSegment);

        // fix for last exact division
        if (ySegmentPieces == 0) ySegmentPieces = _piecesPerSegment;

        IntVector2 off = getSegmentStart(xSegment, ySegment);

        // The tile's left edge in the layout, relative to its segment. Column 7 is at 7 * 150 - 25
        // = 1025; segment 1 starts at 6 * 150 - 25 = 875, giving 150.
        int x = pieceX * rawPieceSize - (pieceX > 0 ? _extraSize : 0) - off.x;
        // The two corrections account for the margin trimmed from the last row's tile and from the
        // last row of segments.
        int y = (ySegmentPieces - u - 1)*rawPieceSize + (pieceY == _yCount-1 ? _extraSize : 0) - (ySegment == _segmentsCount.y-1 ? _extraSize : 0);
        // Matches the tile sizes written by ExtractPixels: 125 on the grid's outer columns and
        // rows, 150 inside.
        int width = rawPieceSize - (pieceX == 0 ? _extraSize : 0) - (pieceX == _xCount-1 ? _extraSize : 0);
        int height = rawPieceSize - (pieceY == 0 ? _extraSize : 0) - (pieceY == _yCount-1 ? _extraSize : 0);

        return new Rect(x, y, width, height);
    }

    /// <summary>
    /// Calculates index of segment where piece lies
    /// </summary>
    /// <returns>Segment index</returns>
    /// <param name="pieceId">Linear piece id</param>
    public int GetSegmentIndex(int pieceId)
    {
        int pieceX = pieceId % _xCount;
        int pieceY = pieceId / _xCount;

        // Integer division, so column 7 at 6 per segment falls in segment column 1, matching the
        // FloorToInt used in GetSpriteRect for non-negative ids.
        int xSegment = pieceX / _piecesPerSegment;
        int ySegment = pieceY / _piecesPerSegment;

        return xSegment + ySegment * _segmentsCount.x;
    }

    /// <summary>
    /// Calculates size of puzzle texture segment
    /// </summary>
    /// <returns>Segment size</returns>
    /// <param name="s">Linear segment index</param>
    public IntVector2 GetSegmentSize(int s)
    {
        // s counts row-major over segments, as InjectPixels numbers them.
        int x = s % _segmentsCount.x;
        int y = s / _segmentsCount.x;
        return GetSegmentSize(x, y);
    }

    /// <summary>
    /// Calculates global segment start position
    /// </summary>
    /// <returns>Segment start position</returns>
    /// <param name="x">Horizontal position of segment (from 0 to _segmentsCount.x)</param>
    ///  <param name="y">Vertical position of segment (from 0 to _segmentsCount.y)</param>
    private IntVector2 getSegmentStart(int x, int y)
    {
        // because of offset loosed on textures wrapping, we need to address this offset here
        return new IntVector2(
            x*_piecesPerSegment*rawPieceSize - (x > 0 ? _extraSize : 0),
            y*_piecesPerSegment*rawPieceSize - (y > 0 ? _extraSize : 0));
    }
}
