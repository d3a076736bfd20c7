/*
 * Shades the opaque pixels of a row-major pixel array so that edges next to transparency look
 * raised. Each pixel is lightened by the share of transparency among range-by-range samples on its
 * up-left diagonal side and darkened by the share on the mirrored down-right side. The constructor
 * precomputes the sample offsets and a weight. IgnoreRegions optionally sets a repeating grid of
 * square areas to skip. Apply then walks the pixels row by row while IsPixelIgnored advances the
 * ignored-region cursor as a side effect. Each pixel keeps its alpha.
 */
using UnityEngine;

/// <summary>
/// Add soft edges to textures with transparency, highlighting edges with white
/// and somewhat with black.
/// Can be usefull for Puzzle creation as an example.
/// </summary>
public class TextureBevelEffect
{
    private float _weight = 1f;
    private int _width;
    private int _height;
    private int _range;
    private int[] _shift;
    private bool _ignoreRegions = false;
    private IntVector2 _ignoreStart;
    private int _ignoreWidth;
    private int _ignorePeriod;
    private IntVector2 _nextIgnoreStart;
    private IntVector2 _nextIgnoreEnd;

    /// <summary>
    /// Initializes bevel effect for texture with specified size and offset range
    /// </summary>
    /// <param name="width">Width of texture to bevel</param>
    /// <param name="height">Height of texture to bevel</param>
    /// <param name="range">Range for edge offset, 0 disables effect</param>
    public TextureBevelEffect (int width, int height, int range)
    {
        int i = 0;
        // One offset per (x, y) pair in 1..range, so range 3 samples 9 pixels on each side.
        int length = range*range;

        _width = width;
        _height = height;
        _range = range;
        _shift = new int[length];

        for(int x = 1; x <= range; x++)
        {
            for (int y = 1; y <= range; y++)
            {
                // Index step to the pixel y rows up and x columns left; with width 100, x 2 and y
                // 1 it is 98. Subtracting the same step reaches the mirrored pixel down and right.
                _shift[i] = width*y-x;
                i++;
            }
        }

        // "weight" is mupltiplier for each gradient level distance
        _weight /= 255f*length;
        // this will implement 1/255 for each pixel on specified distance
        // for example, this will add 1 to brightness for each pixel

    }

    /// <summary>
    /// Specify regions to be ignored during effect application
    /// </summary>
    /// <param name="start">Position of first ignored region</param>
    /// <param name="period">Distance between two regions</param>
    /// <param name="width">Width of region</param>
    /// <returns>Self reference</returns>
    public TextureBevelEffect IgnoreRegions (IntVector2 start, int period, int width)
    {
        // Regions are width-sized squares repeating every period pixels on both axes. The cursor
        // starts at the origin and ends at start plus width on each axis.
        _ignoreRegions = true;
        _ignoreStart = start;
        _ignoreWidth = width;
        _ignorePeriod = period;
        _nextIgnoreStart = new IntVector2(0, 0);
        _nextIgnoreEnd = start + new IntVector2(width, width);
        return this;
    }

    /// <summary>
    /// Applies bevel effect to provided pixels array
    /// </summary>
    /// <param name="pixels">Victim array of pixels</param>
    public void Apply (ref Color32[] pixels)
    {
        // A range of 0 or less also leaves _shift empty, so returning here avoids a pass that
        // would change nothing useful.
        if (_range <= 0)
            return;

        int p;
        byte a;

        for(int y = 0; y < _height; y++)
        {
            for(int x = 0; x < _width; x++)
            {
                // just skip ignored pixels
                if (IsPixelIgnored(ref x, ref y))
                    continue;

                p = (_width*y)+x;
                a = pixels[p].a;
                // Fully transparent pixels are never shaded.
                if (a > 0)
                {
                    // The weights cap the blend: a pixel whose up-left samples are all clear moves
                    // halfway to white, and one whose down-right samples are all clear moves a
                    // fifth of the way to black.
                    BevelPixel(ref pixels, p, 0.5f, 0.2f);
                    // we need to keep alpha value unchanged
                    pixels[p].a = a;
                }
            }
        }
    }

    /// <summary>
    /// Will check every pixel within _range and determine 
    /// if it is opaque or not.
    /// 
    /// <param name="pixel">Pixel reference to adjust bevel level</param>
    /// <param name="lWeight">Weight of pixel to make lighter</param>
    /// <param name="dWeight">Weight of pixel to make darker</param>
    /// </summary>
    void BevelPixel (ref Color32[] pixels, int pixel, float lWeight, float dWeight)
    {
        // Each factor starts at 1, and every opaque sample removes alpha * _weight from it, which
        // is 1/length for a fully opaque pixel. The factor therefore ends as the clear share of
        // its samples: 0 when all are opaque and 1 when all are clear.
        float black = 1f;
        float white = 1f;
        int g;
        for (int i = 0; i < _shift.Length; i++)
        {
            g = pixel + _shift[i];

            // subtract value only for source pixel 
            // transparency and pretend pixels outside the array are opaque
            white -= ((g >= 0 && g < pixels.Length ? pixels[g].a : (byte) 255) * _weight);

            g = pixel - _shift[i];
            black -= ((g >= 0 && g < pixels.Length ? pixels[g].a : (byte) 255) * _weight);
        }


        // Darkening is blended onto the already lightened colour. Both lerps also blend alpha,
        // which is why Apply restores it afterwards.
        pixels[pixel] = Color32.Lerp(pixels[pixel], Color.white, lWeight*white);
        pixels[pixel] = Color32.Lerp(pixels[pixel], Color.black, dWeight*black);
    }

    /// <summary>
    /// Check if pixel is ignored
    /// 
    /// <param name="x">Horizontal pixel position</param>
    /// <param name="y">Vertical pixel position</param>
    /// </summary>
    private bool IsPixelIgnored (ref int x, ref int y)
    {
        
        // A region is detected only at its first column and only within its band of rows. Because
        // x is passed by ref, jumping it to the region's last column makes Apply's x++ resume just
        // past the region; with an end of 10, x becomes 9 and the scan continues at 10.
        bool doBreakNow = (x == _nextIgnoreStart.x && y >= _nextIgnoreStart.y && y <= _nextIgnoreEnd.y);

        if (doBreakNow)
        {
            // just move to the end of region
            x = _nextIgnoreEnd.x-1;

            // and calculate next ignored region
            _nextIgnoreStart.x = _nextIgnoreEnd.x + _ignorePeriod - _ignoreWidth;
            // Together with the line above, this moves the next region period columns past the
            // current one's start; start 0, width 4 and period 10 give 10 to 14.
            _nextIgnoreEnd.x = _nextIgnoreStart.x + _ignoreWidth;
        }

        // calculate region size below

        // if end of the line region hanging deeper to the next row
        if (y == _nextIgnoreEnd.y)
        {
            // On the band's last row, the band moves on by period rows in the same way.
            _nextIgnoreStart.y = _nextIgnoreEnd.y + _ignorePeriod - _ignoreWidth;
            _nextIgnoreEnd.y = _nextIgnoreStart.y + _ignoreWidth;
        }


        // if ignorance region hangs deeper to the next row
        if (_nextIgnoreStart.x + _ignorePeriod >= _width)
        {
            // just extends as much as possible
            _nextIgnoreEnd.x = _width;
        }

        if (_nextIgnoreStart.y + _ignorePeriod >= _height)
        {
            // just extends as much as possible
            _nextIgnoreEnd.y = _height;
        }

        // Past the right edge the column cursor wraps to 0 for the next row, with the first
        // region's end restored as IgnoreRegions set it.
        if (_nextIgnoreStart.x >= _width)
        {
            _nextIgnoreStart.x = 0;
            _nextIgnoreEnd.x = _ignoreStart.x + _ignoreWidth;
        }

        // The cursor is updated even when no regions were set, but only after IgnoreRegions can a
        // pixel be reported as ignored.
        return _ignoreRegions && doBreakNow;
    }
}
