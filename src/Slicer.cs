/*
 * Builds a width-by-height texture from a frame texture by nine-slice stretching. The four corners
 * are copied unchanged, and each edge strip repeats a single source column or row along its
 * length. The interior is flood-filled with the source pixel just inside the bottom-left corner.
 * All writes are applied before the texture is returned, and victim must be readable because
 * GetPixels is called on it.
 */
using UnityEngine;

/// <summary>
/// Create sliced texture
/// 
/// <param name="victim">Texture to slice</param>
/// <param name="left">Left thickness of slice</param>
/// <param name="right">Right thickness of slice</param>
/// <param name="top">Top thickness of slice</param>
/// <param name="bottom">Bottom thickness of slice</param>
/// <param name="width">Resulting texture width</param>
/// <param name="height">Resulting texture height</param>
/// </summary>
public static class Slicer
{
    public static Texture2D Slice(Texture2D victim, int left, int right, int top, int bottom, int width, int height)
    {
        // Uses the source's format, with no mipmaps.
        Texture2D result = new Texture2D(width, height, victim.format, false);

        // fill inner with background color
        TextureExtension.FloodFillArea(result,
            width/2,
            height/2,
            victim.GetPixel(left+1, bottom+1)
            );

        // left-bottom
        Color[] pixels = victim.GetPixels(0, 0, left, bottom);
        result.SetPixels(0, 0, left, bottom, pixels);

        // right-bottom
        pixels = victim.GetPixels(victim.width - right, 0, right, bottom);
        result.SetPixels(width - right, 0, right, bottom, pixels);

        // left-top
        pixels = victim.GetPixels(0, victim.height - top, left, top);
        result.SetPixels(0, height - top, left, top, pixels);

        // right-top
        pixels = victim.GetPixels(victim.width - right, victim.height - top, right, top);
        result.SetPixels(width - right, height - top, right, top, pixels);

        // bottom
        pixels = victim.GetPixels(left, 0, 1, bottom);
        // The bottom strip's single column, taken at x = left, is copied once per column between
        // the corners; width 200 with left 20 and right 30 repeats it 150 times.
        for (int i = left; i < width - right; i++)
        {
            result.SetPixels(i, 0, 1, bottom, pixels);
        }

        // top
        pixels = victim.GetPixels(left, victim.height - top, 1, top);
        for (int i = left; i < width - right; i++)
        {
            result.SetPixels(i, height - top, 1, top, pixels);
        }

        // left
        pixels = victim.GetPixels(0, bottom, left, 1);
        // Likewise the left strip repeats one row for every row between the bottom and top
        // corners.
        for (int i = bottom; i < height - top; i++)
        {
            result.SetPixels(0, i, left, 1, pixels);
        }

        // right
        pixels = victim.GetPixels(victim.width - right, bottom, right, 1);
        for (int i = bottom; i < height - top; i++)
        {
            result.SetPixels(width - right, i, right, 1, pixels);
        }

        // Uploads all SetPixels changes to the GPU; until then the texture would render its old
        // contents.
        result.Apply();

        return result;
    }
}
