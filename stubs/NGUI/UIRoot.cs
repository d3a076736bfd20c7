// Stand-in for NGUI's UIRoot: scales the UI so that one unit below it is one virtual pixel of the active height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		Flexible,
		Constrained,
		ConstrainedOnMobiles,
	}

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool fitWidth = false;
	public bool fitHeight = true;

	// The stand-in plays a phone, so ConstrainedOnMobiles is constrained.
	bool constrained
	{
		get { return scalingStyle != Scaling.Flexible; }
	}

	public int activeHeight
	{
		get
		{
			float w = Screen.width, h = Mathf.Max(2, Screen.height), aspect = w / h;
			// The Flexible height gets none of the DPI or portrait adjustments that NGUI's
			// adjustByDPI and shrinkPortraitUI options add.
			if (!constrained)
				return Mathf.RoundToInt(Mathf.Clamp(h, minimumHeight, maximumHeight));
			float initialAspect = (float)manualWidth / manualHeight;
			if (fitWidth && !fitHeight)
				return Mathf.RoundToInt(manualWidth / aspect);
			if (fitWidth && fitHeight)
				return initialAspect > aspect ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
			if (!fitWidth && !fitHeight)
				return initialAspect < aspect ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
			return manualHeight;
		}
	}

	public float pixelSizeAdjustment
	{
		get { return (float)activeHeight / Mathf.Max(2, Screen.height); }
	}

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return root != null ? root.pixelSizeAdjustment : 1f;
	}

	void Start()
	{
		UpdateScale();
	}

	void Update()
	{
		UpdateScale();
	}

	void UpdateScale()
	{
		// Unlike NGUI, a changed scale is not followed by a broadcast of UpdateAnchors.
		float s = 2f / activeHeight;
		Vector3 ls = transform.localScale;
		if (Mathf.Abs(ls.x - s) > float.Epsilon || Mathf.Abs(ls.y - s) > float.Epsilon || Mathf.Abs(ls.z - s) > float.Epsilon)
			transform.localScale = new Vector3(s, s, s);
	}
}
