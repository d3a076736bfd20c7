/*
 * Fits a widget to the puzzle grid. Every enabled instance subscribes to the static _ResizeField
 * action, and invoking it with a field's corners anchors the widget, centered in its parent, to
 * the grid's share of that field, then restarts the alpha fade.
 */
using UnityEngine;

public class ResizeableFieldBehaviour : MonoBehaviour
{
	private UIWidget _widjet;
	private TweenAlpha _twinApha;

	private void Awake ()
	{
		_widjet = gameObject.GetComponent<UIWidget> ();
		_twinApha = GetComponent<TweenAlpha> ();
	}

	private void OnEnable()
	{
		// Subscribing and unsubscribing on enable and disable means only active instances respond
		// to the static action.
		_ResizeField += ResizeField;
	}

	private void OnDisable()
	{
		_ResizeField -= ResizeField;
	}

	public void ResizeField (Vector3[] corners)
	{
		//calculate current sizes of field in pixels
		float width = corners[2].x - corners[0].x;
		float height = corners[2].y - corners[0].y;
		// corners[0] and corners[2] are used as opposite corners, and minMaxRect[0] and [1] as the
		// grid's minimum and maximum.
		Vector2[] minMaxRect = PuzzleGrid.GetMinMaxRect();
		// Anchors are centered on 0.5 and spread by half the grid-to-field ratio; for example,
		// grid width 600 and field width 1000 give x anchors 0.2 and 0.8.
		Vector2 min = new Vector2(0.5f - ((minMaxRect[1].x - minMaxRect[0].x) / (2 * width)), 0.5f - ((minMaxRect[1].y - minMaxRect[0].y) / (2 * height)));
		Vector2 max = new Vector2(0.5f + ((minMaxRect[1].x - minMaxRect[0].x) / (2 * width)), 0.5f + ((minMaxRect[1].y - minMaxRect[0].y) / (2 * height)));

		//resize field to the minumium sizes
		_widjet.ResetAnchors();
		// Each side targets the parent with relative offsets only, so the widget scales with its
		// parent.
		_widjet.leftAnchor.target = transform.parent;
		_widjet.leftAnchor.Set(min.x, 0f);
		_widjet.rightAnchor.target = transform.parent;
		_widjet.rightAnchor.Set(max.x, 0f);
		_widjet.bottomAnchor.target = transform.parent;
		_widjet.bottomAnchor.Set(min.y, 0f);
		_widjet.topAnchor.target = transform.parent;
		_widjet.topAnchor.Set(max.y, 0f);
		_widjet.ResetAnchors();
		_widjet.UpdateAnchors();

		//alpha correction for good transparensy
		_twinApha.tweenFactor = 0f;
		// Resetting the factor replays the fade from its start on every resize.
		_twinApha.Play();
	}

    /// <summary>
    /// The action is static, so one invocation reaches every enabled instance.
    /// </summary>
    public static System.Action<Vector3[]> _ResizeField = null;
}
