// Stand-in for NGUI's UIWidget (with the members of the game's modified NGUI): size, depth, colour, pivot and corners.
using System;
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);

	public bool autoResizeBoxCollider = false;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;
	public int QuickDepthIndex;
	public bool IsCheckLayerWarningEnabled = true;

	[NonSerialized] public UIDrawCall drawCall;
	[NonSerialized] public UIDrawCall.OnRenderCallback mOnRender;

	public Color color
	{
		get { return mColor; }
		// In NGUI a new colour also invalidates the widget so that it is redrawn; this stub only
		// stores the value.
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public override float CalculateFinalAlpha(int frameID)
	{
		UIRect p = parent;
		return p != null ? p.CalculateFinalAlpha(frameID) * mColor.a : mColor.a;
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public int depth
	{
		get { return mDepth; }
		// In NGUI a changed depth also moves the widget within its panel's draw order; this stub
		// only stores the number, just as quickDepth does.
		set { mDepth = value; }
	}

	// The modified NGUI sets the depth without re-sorting the panel.
	public int quickDepth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			if (keepAspectRatio != AspectRatioSource.BasedOnHeight)
				SetDimensions(Mathf.Max(2, value), mHeight);
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			if (keepAspectRatio != AspectRatioSource.BasedOnWidth)
				SetDimensions(mWidth, Mathf.Max(2, value));
		}
	}

	public void SetDimensions(int w, int h)
	{
		mWidth = w;
		mHeight = h;
		if (keepAspectRatio == AspectRatioSource.BasedOnWidth)
			mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
		else if (keepAspectRatio == AspectRatioSource.BasedOnHeight)
			mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
		else
			aspectRatio = mWidth / (float)mHeight;
		if (autoResizeBoxCollider)
			ResizeCollider();
	}

	// The part of the widget that is drawn (x0, y0, x1, y1 as fractions); kept, as nothing is drawn.
	public Vector4 drawRegion
	{
		get { return mDrawRegion; }
		set { mDrawRegion = value; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector2 offset = NGUIMath.GetPivotOffset(mPivot);
			float x0 = -offset.x * mWidth, y0 = -offset.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			Transform t = cachedTransform;
			for (int i = 0; i < 4; ++i)
				corners[i] = t.TransformPoint(corners[i]);
			return corners;
		}
	}

	public UIPanel panel
	{
		get { return NGUITools.FindInParents<UIPanel>(gameObject); }
	}

	// A widget is on its panel's layer, so that the camera that sees the panel draws it and finds it under a touch.
	public void CheckLayer()
	{
		UIPanel p = panel;
		if (p != null && p.gameObject.layer != gameObject.layer)
		{
			if (IsCheckLayerWarningEnabled)
				Debug.LogWarning(name + " takes the layer of its new panel " + p.name);
			gameObject.layer = p.gameObject.layer;
		}
	}

	public bool isVisible
	{
		get
		{
			UIPanel p = panel;
			return NGUITools.GetActive(this) && CalculateFinalAlpha(0) > 0.001f && (p == null || p.IsVisible(this));
		}
	}

	public virtual Material material
	{
		get { return null; }
		set { throw new NotImplementedException(GetType() + " has no material setter"); }
	}

	public virtual Texture mainTexture
	{
		get
		{
			Material mat = material;
			return mat != null ? mat.mainTexture : null;
		}
		set { throw new NotImplementedException(GetType() + " has no mainTexture setter"); }
	}

	public virtual Vector4 border
	{
		get { return Vector4.zero; }
		set { }
	}

	public void ResizeCollider()
	{
		if (NGUITools.GetActive(this))
			NGUITools.UpdateWidgetCollider(gameObject);
	}

	// Nothing is drawn here, so there is no geometry to rebuild and no draw list to leave.
	public virtual void MarkAsChanged()
	{
	}

	public void RemoveFromPanel()
	{
	}

	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
		Vector3 ls = t.localScale;
		t.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}
}
