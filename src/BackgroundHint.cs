/*
 * Shows a faint hint image behind the puzzle through the UITexture on the same object. It starts
 * with a blank texture until SetTexture supplies one. Visibility is a flag that becomes alpha 0.3
 * or 0, the widget can be shrunk slightly, and a delayed coroutine restores visibility from the
 * saved game state.
 */
using UnityEngine;
using System.Collections;

public class BackgroundHint : MonoBehaviour {

	private UITexture _image = null;
	private bool _visible= false;
	private UIWidget _widget;

	[HideInInspector]
	public bool IsInitializedHintSize = false;
	[HideInInspector]
	public float opacity = 0.3f;

	/// <summary>
	/// Equals 0.0137, so each ChangeSizeHint call shrinks the widget by 1.37 percent.
	/// </summary>
	private float persentOfWidthWholePicture = 0.1370f/10;

	void Awake()
	{
		_widget = GetComponent<UIWidget>();
	}

	// Use this for initialization
	void Start () 
	{
		_image = gameObject.GetComponent<UITexture>();
		_image.mainTexture = TextureWizard.GetBlankTexture();
	}

	public void Dispose()
	{
		if(_image != null)
		{
			_image.material = null;
			
			_image = null;
		}
	}
	public void ChangeState( bool newState)
	{
		_visible = newState;
		UpdateOpacity();
	}

	public void UpdateOpacity()
	{
		Color col = _image.color;
		col.a = (_visible)?0.3f:0.0f;	
		_image.color = col;

	}

	public void SetTexture( Texture2D tex)
	{
		_image.mainTexture = tex;
	}

	public Texture GetTexture()
	{
		return _image.mainTexture;
	}

	public void ChangeSizeHint()
	{
		// Each call removes the rounded fraction from both dimensions, so repeated calls keep
		// shrinking; a height of 1000 loses RoundToInt(13.7) = 14 and becomes 986.
		_widget.height = _widget.height - Mathf.RoundToInt(_widget.height*persentOfWidthWholePicture);
		_widget.width = _widget.width - Mathf.RoundToInt(_widget.width*persentOfWidthWholePicture);
	}

	public int Width
	{ 
		get
		{
			return _widget.width;
		}
	}

	public int Height
	{ 
		get
		{
			return _widget.height;
		}
	}

	public float AspectRatio
	{
		get
		{
			return _widget.aspectRatio;
		}
	}

	public void ReturnSavedStateInDelay()
	{
		StartCoroutine( returnSavedStateInDelay());
	}

	private IEnumerator returnSavedStateInDelay()
	{
		// Waits two seconds before reapplying the saved hint visibility.
		yield return new WaitForSeconds(2);
		ChangeState( SaveGameManager.state.hintVisible);
	}
}
