/*
 * Helpers for row-major Color32 arrays used when cutting up the puzzle picture. copyPixelsRegion
 * copies a rectangle between arrays that have different row widths. getPixelsRegion wraps it to
 * return the rectangle as a new, tightly packed array. PuzzleFloodFillTexture clears to
 * transparent the connected area of pixels that are at least as opaque as a threshold, starting
 * from one seed point. Point holds the fill's queued positions.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Various Texture2D & Color32[] manipulation
/// </summary>
public static class TextureManipulation
{
    
    /// <summary>
    /// The int constructor casts to short, so a Point holds coordinates from -32768 to 32767.
    /// </summary>
    public struct Point
    {
        public short x;
        public short y;

        public Point (short aX, short aY)
        {
            x = aX;
            y = aY;
        }

        public Point (int aX, int aY) : this((short) aX, (short) aY)
        {
        }
    }

	/// <summary>
	/// Copies pixels from one array to another.
	/// </summary>
	/// <param name='src'>
	/// Source array.
	/// </param>
	/// <param name='dest'>
	/// Destination array.
	/// </param>
	/// <param name='startX'>
	/// Start of copying region on horizontal axe.
	/// </param>
	/// <param name='startY'>
	/// Start of copying region on vertical axe.
	/// </param>
	/// <param name='regionWidth'>
	/// Count of pixels to copy on horizontal axe.
	/// </param>
	/// <param name='regionHeight'>
	/// Count of pixels to copy on vertical axe.
	/// </param>
	/// <param name='srcWidth'>
	/// Source texture width.
	/// </param>
	/// <param name='destX'>
	/// Destination bottom left x-axe position.
	/// </param>
	/// <param name='destY'>
	/// Destination bottom left y-axe position.
	/// </param>
	/// <param name='destWidth'>
	/// Destination width.
	/// </param>
	public static void copyPixelsRegion (Color32[] src, ref Color32[] dest, int startX, int startY, 
	                                     int regionWidth, int regionHeight, int srcWidth,
	                                     int destX, int destY, int destWidth)
	{
		// row counts along x and column along y; both arrays are indexed as x + y * width.
		for(int row = 0; row < regionWidth; row++)
			for(int column = 0; column < regionHeight; column++)
			{
				int index = row + startX + (column + startY) * srcWidth;
				
				// A source index past the end of src yields a fully clear pixel, so a region
				// reaching above the picture's last row is padded with transparency.
				if (index >= src.Length)
				{
					// fill the whole with alpha == 0
					dest[destX+row + (destY + column) * destWidth] = new Color32((byte) 0, (byte) 0, (byte) 0, (byte) 0);
				} 
				else
				{
					dest[destX+row + (destY + column) * destWidth] = src[row + startX + (column+startY) * srcWidth];
				}
			}
	}

	/// <summary>
	/// Gets the pixels region. Simple shortcut.
	/// </summary>
	/// <returns>
	/// The pixels region.
	/// </returns>
	/// <param name='src'>
	/// Source array.
	/// </param>
	/// <param name='startX'>
	/// Start X.
	/// </param>
	/// <param name='startY'>
	/// Start Y.
	/// </param>
	/// <param name='regionWidth'>
	/// Region width.
	/// </param>
	/// <param name='regionHeight'>
	/// Region height.
	/// </param>
	/// <param name='srcWidth'>
	/// Source array width.
	/// </param>
	public static Color32[] getPixelsRegion (Color32[] src, int startX, int startY, 
	                                         int regionWidth, int regionHeight, int srcWidth)
	{
		// Writing at 0, 0 with regionWidth as the destination width packs the rectangle with no
		// gaps.
		Color32[] result = new Color32[regionWidth * regionHeight];
		copyPixelsRegion(src, ref result, startX, startY, regionWidth, regionHeight, srcWidth, 0, 0, regionWidth);
		return result;
	}

    /// <summary>
    /// Performs 4-directional inverse flood fill on texture.
    /// </summary>
    /// <returns>
    /// Modified texture.
    /// </returns>
    /// <param name='colors'>
    /// Texture pixels array.
    /// </param>
    /// <param name='w'>
    /// Texture width.
    /// </param>
    /// <param name='h'>
    /// Texture height.
    /// </param>
    /// <param name='aX'>
    /// Start of fill at x-axe.
    /// </param>
    /// <param name='aY'>
    /// Start of fill at y-axe.
    /// </param>
    /// <param name='treshold'>
    /// Minimum pixel transparency to fill.
    /// </param>
    public static Color32[] PuzzleFloodFillTexture (Color32[] colors, int w, int h, int aX, int aY, float treshold)
    {
	    
		// Visited mask, one byte per pixel. A row scan stops at any pixel already marked, which
		// keeps the fill from revisiting cleared areas.
		byte[] pixels = new byte[colors.Length];
		Color32 transparent = Color.clear;
		// Only alpha is compared. Any pixel with alpha below this threshold acts as a wall, so the
		// fill clears opaque areas bounded by transparent ones.
		Color32 breakThreshold = new Color(0, 0, 0, treshold);
        
		Queue<Point> q = new Queue<Point>();
		// The seed must lie inside the texture, because it is used as an index without a bounds
		// check.
		q.Enqueue(new Point(aX, aY));
		
		// Scanline fill: each dequeued point sweeps right and then left along its row, clearing
		// pixels and queuing the neighbours above and below that are unmarked and opaque enough.
		// The same point can be queued more than once.
		while (q.Count > 0) {
			Point t = q.Dequeue();

			// outside right
			for (int x = t.x; x < w; x++) 
			{
				// move until pixel within allowed threshold or outside boundaries
				if (pixels[x + t.y * w] > 0 || IsMoreTransparent(colors[x + t.y * w], breakThreshold))
				    break;

				// set transparent and mark as visited
				colors[x + t.y * w] = transparent;
			    pixels[x + t.y * w] = (byte) 0x01;

				// Paint A Line Vert // add above and under pixel to queue
				if (t.y + 1 < h && pixels[x + t.y * w + w] == 0 && !IsMoreTransparent(colors[x + t.y * w + w], breakThreshold))
					q.Enqueue(new Point(x, t.y + 1));

				if (t.y - 1 >= 0 && pixels[x + t.y * w - w] == 0 && !IsMoreTransparent(colors[x + t.y * w - w], breakThreshold))
					q.Enqueue(new Point(x, t.y - 1));
			}
			
			// outside left
			for (int x = t.x - 1; x >= 0; x--) 
			{
				// move until pixel within allowed threshold or outside boundaries
				if (pixels[x + t.y * w] > 0 || IsMoreTransparent(colors[x + t.y * w], breakThreshold))
					break;

				// set transparent and mark as visited
				colors[x + t.y * w] = transparent;
			    pixels[x + t.y * w] = (byte) 0x01;

				// Paint A Line Vert // add above and under pixel to queue
				if (t.y + 1 < h && pixels[x + t.y * w + w] == 0 && !IsMoreTransparent(colors[x + t.y * w + w], breakThreshold))
					q.Enqueue(new Point(x, t.y + 1));

				if (t.y - 1 >= 0 && pixels[x + t.y * w - w] == 0 && !IsMoreTransparent(colors[x + t.y * w - w], breakThreshold))
					q.Enqueue(new Point(x, t.y - 1));
			}
		}

		pixels = null;

        // colors is changed in place, so the returned array is the same one passed in.
        return colors;
    }

    /// <summary>
    /// Check if pixel is more transparent than target
    /// 
    /// <param name="victim">Pixel to check</param>
    /// <param name="target">Target pixel</param>
    /// </summary>
	private static bool IsMoreTransparent (Color victim, Color target)
	{
		return victim.a < target.a;
	}
}
