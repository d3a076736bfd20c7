/*
 * Lays out an xCount by yCount grid of square cells inside a world-space rectangle and converts
 * between cell indices, grid coordinates and world positions. init must run first. It reads the
 * active camera, derives the cell size and the centered grid bounds in pixels and world units,
 * computes a scale factor against a 1920 by 1080 minimum, and caches every cell center.
 * ClosestPoint then maps a dropped world position to grid coordinates. With the big field on, it
 * rounds within the camera view; otherwise it picks the nearest cached cell center. Indices are
 * row-major: index = x + y * xCount.
 */
using System.Linq;
using UnityEngine;

public static class PuzzleGrid
{

    #region Private properties

    private const int MIN_WIDTH = 1920;
    private const int MIN_HEIGHT = 1080;
    /// <summary>
    /// Multiplier of at least 1 that brings a viewport smaller than MIN_WIDTH by MIN_HEIGHT on both
    /// axes up to that size; set by calculateScaleFactor.
    /// </summary>
    private static float scaleFactor = 1;
    /// <summary>
    /// World corners passed to init; index 0 is read as the lower-left corner and index 2 as the
    /// upper-right corner.
    /// </summary>
    private static Vector3[] _corners = new Vector3[4];
    /// <summary>
    /// Viewport-space clamp bounds for the big field: index 0 is the left screen edge at the height
    /// of the grid's lower-left corner, index 1 is the top-right of the screen.
    /// </summary>
    private static readonly Vector3[] viewportConstraints = new Vector3[2];
    private static int xCount;
    private static int yCount;
    private static int viewportSizeX;
    private static int viewportSizeY;
    /// <summary>
    /// Grid bounds in pixels after centering; minX, maxX, minY and maxY below hold the same bounds
    /// in world units.
    /// </summary>
    private static int minPixelsX;
    private static int maxPixelsX;
    private static int minPixelsY;
    private static int maxPixelsY;
    private static float minX;
    private static float maxX;
    private static float minY;
    private static float maxY;
    private static float pieceWidth;
    private static float pieceHeight;
    private static float pieceHalf;
    private static int gridPixelWidth;
    private static int gridPixelHeight;
    private static int piecePixelSize;
    private static int scaledPiecePixelSize;
    private static int scaledGridPixelWidth;
    private static int scaledGridPixelHeight;
    /// <summary>
    /// World-space center of each cell, indexed row-major like piece ids; filled by setPoints.
    /// </summary>
    private static Vector2[] points;
    private static Camera camera;

    #endregion

    #region Public properties

    public static int X
    {
        get { return xCount; }
    }

    public static int Y
    {
        get { return yCount; }
    }

    public static float PieceSize
    {
        get { return pieceWidth; }
    }

    public static float PieceHalf
    {
        get { return pieceHalf; }
    }

    public static int GridPixelWidth
    {
        get { return gridPixelWidth; }
    }

    public static int GridPixelHeight
    {
        get { return gridPixelHeight; }
    }
    
    public static int PiecePixelSize
    {
        get { return piecePixelSize; }
    }

    public static int ScaledPiecePixelSize
    {
        get { return scaledPiecePixelSize; }
    }

    public static int ScaledGridPixelWidth
    {
        get { return scaledGridPixelWidth; }
    }

    public static int ScaledGridPixelHeight
    {
        get { return scaledGridPixelHeight; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Order matters. calculateScaleFactor and calculateScaledPieceSize read the viewport sizes
    /// written by calculatePieceSize. setPoints needs minX, minY and the cell size, so it runs
    /// after the world bounds are set. x and y must be positive, because the sizing divides by them
    /// with integer division.
    /// </summary>
    public static void init(Vector3[] corners, int x, int y)
    {
        camera = Puzzle.Instance.GameCameraController.cameraTouch.ActiveCamera.Camera;
        // Only the bottom edge comes from the grid corners, so big-field clamping lets pieces
        // reach the left, right and top screen edges but not go below the grid's lower edge.
        viewportConstraints[0] = new Vector3(
            0,
            camera.WorldToViewportPoint(corners[0]).y,
            0);
        viewportConstraints[1] = new Vector3(1,1,0);
        
        xCount = x;
        yCount = y; 
        _corners = corners;
        calculatePieceSize();
        calculateScaleFactor();
        calculateScaledPieceSize();
        minX = CameraHelper.pixelsToUnits(minPixelsX);
        maxX = CameraHelper.pixelsToUnits(maxPixelsX);
        minY = CameraHelper.pixelsToUnits(minPixelsY);
        maxY = CameraHelper.pixelsToUnits(maxPixelsY);
        setPoints();
        // piecePixelSize comes from converting pieceWidth back to pixels, not from the integer
        // size computed inside calculatePieceSize.
        gridPixelWidth = piecePixelSize * xCount;
        gridPixelHeight = piecePixelSize * yCount;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Takes the largest whole-pixel square that fits both axes: for a 1000 by 600 pixel area and a
    /// 4 by 4 grid, 1000/4 = 250 and 600/4 = 150, so cells are 150 pixels. The resulting 600 by 600
    /// grid is then centered. The 400 spare pixels on x put minPixelsX 200 pixels right of the left
    /// corner, and the vertical spare is split from the top edge down.
    /// </summary>
    private static void calculatePieceSize()
    {
        int minSizePixels = 0;
        viewportSizeX = CameraHelper.unitsToPixels(_corners[2].x - _corners[0].x);
        viewportSizeY = CameraHelper.unitsToPixels(_corners[2].y - _corners[0].y);
        minSizePixels = Mathf.Min(viewportSizeX / xCount, viewportSizeY / yCount);
        pieceWidth = CameraHelper.pixelsToUnits(minSizePixels);
        pieceHeight = CameraHelper.pixelsToUnits(minSizePixels);
        pieceHalf = pieceWidth / 2;
        int gridPixelSizeX = xCount * minSizePixels;
        minPixelsX = CameraHelper.unitsToPixels(_corners[0].x) + (viewportSizeX - gridPixelSizeX) / 2;
        maxPixelsX = minPixelsX + gridPixelSizeX;
        int gridPixelSizeY = yCount * minSizePixels;
        maxPixelsY = CameraHelper.unitsToPixels(_corners[2].y) - (viewportSizeY - gridPixelSizeY) / 2;
        minPixelsY = maxPixelsY - gridPixelSizeY;
        piecePixelSize = CameraHelper.unitsToPixels(pieceWidth);
    }

    /// <summary>
    /// Leaves 1 when either side reaches its minimum; otherwise scales up by the smaller ratio so
    /// neither side overshoots, e.g. 960 by 600 gives min(2, 1.8) = 1.8.
    /// </summary>
    private static void calculateScaleFactor()
    {
        scaleFactor = (viewportSizeX >= MIN_WIDTH || viewportSizeY >= MIN_HEIGHT) ? 1 :
            Mathf.Min(1.0f * MIN_WIDTH / viewportSizeX, 1.0f * MIN_HEIGHT / viewportSizeY);
    }

    /// <summary>
    /// Repeats the cell fit on the viewport multiplied by scaleFactor: at 1.8 the 960 by 600 area
    /// becomes 1728 by 1080, and a 4 by 4 grid gets 270-pixel cells and a 1080 by 1080 scaled grid.
    /// </summary>
    private static void calculateScaledPieceSize()
    {
        int scaledViewportSizeX = Mathf.RoundToInt(viewportSizeX * scaleFactor);
        int scaledViewportSizeY = Mathf.RoundToInt(viewportSizeY * scaleFactor);
        scaledPiecePixelSize = Mathf.Min(scaledViewportSizeX / xCount, scaledViewportSizeY / yCount);
        scaledGridPixelWidth = scaledPiecePixelSize * xCount;
        scaledGridPixelHeight = scaledPiecePixelSize * yCount;
    }

    /// <summary>
    /// Returns grid coordinates, not a world position. With the big field on, the point is first
    /// clamped to the camera view and may still round to cells outside 0..X-1 and 0..Y-1; otherwise
    /// the result is always a cell of the grid.
    /// </summary>
    public static Vector2 ClosestPoint(ref Vector2 point)
    {
        return GameState.IsBigFieldEnabled ? getFreeClosestPoint(clampToViewPort(ref point)) : getRestrictedClosestPoint(ref point);
    }

    /// <summary>
    /// The limits are inset by pieceHalf so a snapped piece stays fully inside the view; the camera
    /// is the one stored by init.
    /// </summary>
    private static Vector2 clampToViewPort(ref Vector2 point)
    {
        var min = camera.ViewportToWorldPoint(viewportConstraints[0]);
        var max = camera.ViewportToWorldPoint(viewportConstraints[1]);
        return new Vector2(Mathf.Clamp(point.x,min.x + pieceHalf, max.x - pieceHalf), Mathf.Clamp(point.y, min.y + pieceHalf, max.y - pieceHalf));
    }

    /// <summary>
    /// Shifts by the first cell's center and divides by the cell size: with minX = 0 and cells 2
    /// wide, x = 4.9 gives (4.9 - 1) / 2 = 1.95, rounded to column 2. Points left of the grid give
    /// negative columns.
    /// </summary>
    private static Vector2 getFreeClosestPoint(Vector2 point)
    {
        int x = Mathf.RoundToInt((point.x - minX - pieceHalf) / pieceWidth);
        int y = Mathf.RoundToInt((point.y - minY - pieceHalf) / pieceHeight);
        return new Vector2(1.0f * x, 1.0f * y);
    }

    /// <summary>
    /// Linear scan over all cell centers; the strict less-than keeps the lowest index on ties.
    /// points must hold at least one cell.
    /// </summary>
    private static Vector2 getRestrictedClosestPoint(ref Vector2 point)
    {
        int index = 0;
        float distance = Distance(ref point, ref points[index]);
        float minDistance = distance;
        for (int i = 1; i < points.Length; i++)
        {
            distance = Distance(ref point, ref points[i]);
            if (distance < minDistance)
            {
                index = i;
                minDistance = distance;
            }
        }
        return new Vector2(1.0f * indexToX(index), 1.0f * indexToY(index));
    }

    private static float _getXbyX(int x)
    {
        return minX + (pieceWidth * x) + pieceHalf;
    }

    private static float _getYbyY(int y)
    {
        return minY + (pieceHeight * y) + pieceHalf;
    }

    /// <summary>
    /// Row-major split: with xCount 4, index 7 is column 3, row 1.
    /// </summary>
    public static int indexToX(int index)
    {
        return index % xCount;
    }

    public static int indexToY(int index)
    {
        return index / xCount;
    }

    /// <summary>
    /// Returns -1 for any coordinate outside the grid instead of wrapping to another cell.
    /// </summary>
    public static int toIndex(int x, int y)
    {
        if (x < 0 || x >= xCount || y < 0 || y >= yCount)
        {
            return -1;
        }
        return x + y * xCount;
    }

    /// <summary>
    /// Relative offsets in the order left, right, previous row, next row, each added only when the
    /// cell is not on that border. With a 4 by 3 grid, id 0 yields [1, 4] and id 5 yields [-1, 1,
    /// -4, 4].
    /// </summary>
    public static int[] getNeighborsMap(int id)
    {
        var neighbors = new int[0];
        if (id % xCount != 0)
        {
            neighbors = ArrayWizard.Add(neighbors, -1);
        }
        if ((id + 1) % xCount != 0)
        {
            neighbors = ArrayWizard.Add(neighbors, 1);
        }
        if (id >= xCount)
        {
            neighbors = ArrayWizard.Add(neighbors, -xCount);
        }
        if (id < (xCount * yCount - xCount))
        {
            neighbors = ArrayWizard.Add(neighbors, xCount);
        }

        return neighbors;
    }

    /// <summary>
    /// Combines the offsets from getNeighborsMap with id through ArrayWizard.MassOperation;
    /// PuzzlePiecesLimiter uses the result as absolute piece indices.
    /// </summary>
    public static int[] GetNeighbors(int id)
    {
        return ArrayWizard.MassOperation(getNeighborsMap(id), "+", id);
    }

    /// <summary>
    /// Truncates and checks no bounds; the -10000 off-field marker yields a negative index that
    /// matches no piece.
    /// </summary>
    public static int PositionToIndex(ref Vector2 coordinates)
    {
        return (int)(coordinates.x + coordinates.y * xCount);
    }
    public static Vector2 IndexToGridPosition(int id)
    {
        return new Vector2(indexToX(id), indexToY(id));
    }
    /// <summary>
    /// Takes grid coordinates and returns the world center of the nearest cell: column 2 with minX
    /// = 0 and 2-unit cells gives 0 + 4 + 1 = 5. Coordinates outside the grid extrapolate past its
    /// edges.
    /// </summary>
    public static Vector2 WorldPositionToGridPosition(ref Vector2 v)
    {
        var x = _getXbyX(Mathf.RoundToInt(v.x));
        var y = _getYbyY(Mathf.RoundToInt(v.y));
        return new Vector2(x, y);
    }
    public static Vector2 WorldPositionToGridPosition(ref Vector2 v, int id, int offset, int parent)
    {
        var x = _getXbyX(Mathf.RoundToInt(v.x));
        var y = _getYbyY(Mathf.RoundToInt(v.y));
        return new Vector2(x, y);
    }

    /// <summary>
    /// Caches each cell's world center so getRestrictedClosestPoint does not recompute them on
    /// every query.
    /// </summary>
    private static void setPoints()
    {
        var c = xCount * yCount;
        points = new Vector2[c];
        for (int i = 0; i < c; i++)
        {
            points[i] = new Vector2(_getXbyX(indexToX(i)), _getYbyY(indexToY(i)));
        }
    }

    /// <summary>
    /// Rotates about the z axis by angle degrees; 90 turns (1, 0) into (0, 1), and angle 0 returns
    /// the input as is.
    /// </summary>
    public static Vector2 RotateWorldPosition(int angle, Vector2 vector)
    {
        return angle == 0 ? vector : (Vector2)(Quaternion.Euler(0, 0, angle) * vector);
    }
    /// <summary>
    /// World rectangle of the grid as [lower-left, upper-right], newly allocated on each call.
    /// </summary>
    public static Vector2[] GetMinMaxRect()
    {
        var p = new Vector2[2];
        p[0] = new Vector2(minX, minY);
        p[1] = new Vector2(maxX, maxY);
        return p;
    }

    private static float Distance(ref Vector2 victim, ref Vector2 target)
    {
        return (victim - target).magnitude;
    }

    /// <summary>
    /// Picks grid coordinates from half a grid before to half a grid past each edge: with xCount
    /// 10, x falls in [-5, 15].
    /// </summary>
    public static Vector2 GetRandomCoordinates()
    {
        var piecesCount = GameState.GetPiecesCount(GameState.TotalModes).TotalCount;
        return new Vector2(Random.Range(-xCount*0.5f, xCount*1.5f), Random.Range(-yCount*0.5f, yCount*1.5f));
    }
    #endregion
}
