/*
 * Captures the on-screen area of a UI widget as a PNG, showing a watermark during the capture, and
 * opens the Android share chooser with the file. The static ShareScreenshotWithText and
 * SharePuzzleImage calls go through a static delegate. Each enabled NativeShare subscribes to that
 * delegate in OnEnable, so a request reaches every enabled instance and does nothing when none is
 * enabled. The ScreenShot coroutine writes the file to the temporary cache and fires
 * OnWaterMarkFinished. It then calls Share, which builds an ACTION_SEND intent through the Java
 * bridge.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

public class NativeShare : MonoBehaviour
{
	[SerializeField]
	private GameObject watermark = null;
	[SerializeField]
	private UIWidget imgWidget = null;

	/// <summary>
	/// Starts as an empty lambda so the delegate is never null when invoked, even after every
	/// subscriber has been removed.
	/// </summary>
	private static Action<string> ShareScreenshotAction = ( a => { } );
	public static Action<bool> OnWaterMarkFinished = ( a => { } );
	public static Action OnShareImageButtonClickAction = (() => { } );

	public void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable means share requests are handled only
		// while this component is active.
		NativeShare.ShareScreenshotAction += _ShareScreenshotWithText;
		NativeShare.OnShareImageButtonClickAction += OnShareImageButtonClick;
	}
    	
	public void OnDisable()
	{
		NativeShare.ShareScreenshotAction -= _ShareScreenshotWithText;
		NativeShare.OnShareImageButtonClickAction -= OnShareImageButtonClick;
	}

	public void OnShareImageButtonClick()
	{
		SharePuzzleImage();
	}

	public static void SharePuzzleImage()
	{
		ShareScreenshotWithText(string.Empty);
	}

	public void SetWaterMarkTextureVisible(bool visible)
	{
		watermark.SetActive(visible);
	}

	public static void ShareScreenshotWithText(string text)
	{
		ShareScreenshotAction(text);
	}

	private void _ShareScreenshotWithText( string text )
	{
		// Stops any capture still running, so a second request starts over instead of two
		// coroutines writing the same file.
		StopAllCoroutines();
		StartCoroutine(ScreenShot( text, imgWidget));
	}

    private IEnumerator ScreenShot(string text, UIWidget img)
	{
		Debug.Log("Grabbing texture!");
		
		string ScreenShotPath = FileUtils.CombinePath( Application.temporaryCachePath, "screen.png" );
		// The previous capture is deleted first, so the file that gets shared comes from this run.
		if (File.Exists(ScreenShotPath))
		{
			File.Delete(ScreenShotPath);
		}

		watermark.SetActive( true );
		// Waiting one fixed-update step lets the newly shown watermark be laid out before bounds
		// are measured and pixels read.
		yield return new WaitForFixedUpdate();

		Bounds imgBounds = NGUIMath.CalculateAbsoluteWidgetBounds( img.transform );

		// Projecting the bounds corners through the UI camera gives the pixel rectangle to read.
		// For example, corners at (100, 200) and (500, 800) give a 400 x 600 rectangle starting at
		// (100, 200), with fractions truncated by the int casts.
		Vector3 tlPoint = UICamera.currentCamera.WorldToScreenPoint( imgBounds.min );
		Vector3 brPoint = UICamera.currentCamera.WorldToScreenPoint( imgBounds.max );

		int w = ( int ) ( brPoint.x - tlPoint.x);
		int h = ( int ) ( brPoint.y - tlPoint.y);

		Rect texRect = new Rect( tlPoint.x, tlPoint.y, w, h );
		
		// RGB24 without mipmaps, so the PNG has no alpha channel.
		Texture2D tex = new Texture2D((int)texRect.width, (int)texRect.height, TextureFormat.RGB24, false);
        
		// ReadPixels must run after rendering has finished, so the read waits for the end of the
		// frame.
		yield return new WaitForEndOfFrame();
        
		tex.ReadPixels(texRect, 0, 0);
		tex.Apply();
        
		byte[] bytes = tex.EncodeToPNG();
		File.WriteAllBytes(ScreenShotPath, bytes);

		// The watermark stays visible only when a puzzle exists and is finished; in every other
		// case it is hidden again after the capture.
		if(Puzzle.Instance == null || (Puzzle.Instance != null && !Puzzle.Instance.IsGameFinished))
		{
		watermark.SetActive( false );
		}

		// The texture is only needed for encoding, so it is destroyed right away to free its
		// memory.
		Destroy(tex);

		if(!File.Exists(ScreenShotPath))
			yield return new WaitForFixedUpdate();

		OnWaterMarkFinished(true);

		Share(text, ScreenShotPath);
	}
	
	public static void Share(string shareText, string imagePath = "", string url = "", string subject = "") 
    {
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		 
		//create image URI to add it to the intent
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
 
		if(string.IsNullOrEmpty(imagePath) == false){
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse","file://"+imagePath);    
			 
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
 
			//setting the type of content that is "going" to be share
			intentObject.Call<AndroidJavaObject>("setType", "image/png");
		}
		else{
			intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		}
 
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
 
		//getting the current unity activity
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
 
		//setting the title for the share intent choser
		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
 
		//starting the activity and sharing the screenshot
		currentActivity.Call("startActivity", jChooser);
	}
}
