/*
 * Converts between screen pixels and world units for the main camera and reports the viewport size
 * in both. Every conversion goes through getScaling, the camera's world height (twice
 * orthographicSize) divided by its pixel height. Camera.main must therefore exist whenever these
 * are called.
 */
using UnityEngine;

public static class CameraHelper
{
    #region Utilities

    /**
     * Convert pixles to units, if unit is 100 pixels
     * and the camera orthographic size is 8 the world/screen
     * will be 16 unit high and 10.24 units wide
     */
    public static float pixelsToUnits (int px)
    {
        return getScaling() * px;
    }
    
    /**
     * Convert units to pixels, if unit is 100 pixels
     * and the camera orthographic size is 8 the world/screen
     * will be 16 unit high (1600 pixels) and 10.24 units 
     * wide (1024 pixels)
     */
    public static int unitsToPixels (float units)
    {
        // Floors the result, so 2.5 units at 0.01 units per pixel gives 250 pixels, and float
        // rounding can land one pixel low.
        return Mathf.FloorToInt(units / getScaling());
    }
    #endregion

    #region Viewport dimensions

    /**
    * Helper function that returns the viewport width in units
    */
    public static float getViewportWidthUnits ()
    {
        // Width is the height times the screen aspect; size 5 on a 1920x1080 screen gives 10 *
        // 1.777, about 17.78 units.
        return 2f * Camera.main.orthographicSize * getAspect();
    }
    
    /**
     * Helper function that returns the viewport height in units
     */
    public static float getViewportHeightUnits ()
    {
        return 2f * Camera.main.orthographicSize;
    }
    
    /**
     * Helper function that returns the width of the camera's viewport
     * in pixels.
     */
    public static int getViewportWidthPixels ()
    {
	    return unitsToPixels(getViewportWidthUnits());
    }
    
    /**
    * Helper function that returns the height of the camera's viewport
    * in pixels.
    */
    public static int getViewportHeightPixels ()
    {
        return unitsToPixels(getViewportHeightUnits());
    }
    #endregion

    #region Scaling

    /**
     * Return the aspect ratio of the screen (width/height)
     */
    public static float getAspect ()
    {
        return (float) Screen.width / (float) Screen.height;
    }
    
    /**
    * Return the scaling factor so 1 unit == 1 texture pixel at a zoom of 1
    */
    public static float getScaling ()
    {
        Camera cam = Camera.main;
        float cameraHeight = cam.orthographicSize * 2;
    
        // With orthographic size 5 and a camera 1000 pixels high this gives 10 / 1000 = 0.01 units
        // per pixel.
        return cameraHeight / cam.pixelHeight;
    }
    #endregion
}
