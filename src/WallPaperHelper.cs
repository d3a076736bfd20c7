/*
 * Sets a picture as the Android wallpaper by passing its texture path and the screen's aspect
 * ratio to a Java helper on the current activity; a null picture does nothing.
 */
using DLC;
using UnityEngine;

public static class WallPaperHelper
{
    static void SaveImageToPhotoGallery(string SourceFilePath) 
    {
        Vector2 resolution = AspectRatio.GetAspectRatio(Screen.width, Screen.height);
        using (AndroidJavaObject helperJO = new AndroidJavaObject("com.wallpaper.WallPaperHelper", AndroidActivity.getCurrentActivity()))
        {
            helperJO.Call("SetImageAsWallPaper", SourceFilePath, (int)resolution.x, (int)resolution.y);
        }
    }
    
    public static void SetImgAsWallPaper(Picture img)
	{
        if(img != null)
        {
		    string texPath = img.TexturePath;
            SaveImageToPhotoGallery(texPath);
		}
    }
}
