// Stand-in for NGUI's UIPanel: alpha, depth and clipping of the widgets below it; nothing is drawn.
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	public OnClippingMoved onClipMove;

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// This stub ignores frameID and multiplies up the parent chain on every call, whereas NGUI
	/// caches the result once per frame.
	/// </summary>
	public override float CalculateFinalAlpha(int frameID)
	{
		UIRect p = parent;
		return p != null ? p.CalculateFinalAlpha(frameID) * mAlpha : mAlpha;
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	bool hasClipping
	{
		get { return mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.TextureMask; }
	}

	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (Mathf.Abs(mClipOffset.x - value.x) > 0.001f || Mathf.Abs(mClipOffset.y - value.y) > 0.001f)
			{
				mClipOffset = value;
				if (onClipMove != null)
					onClipMove(this);
			}
		}
	}

	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			if (mClipping != UIDrawCall.Clipping.None)
				return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
			return new Vector4(0f, 0f, size.x, size.y);
		}
	}

	Vector2 GetViewSize()
	{
		if (mClipping != UIDrawCall.Clipping.None)
			return new Vector2(mClipRange.z, mClipRange.w);
		return new Vector2(Screen.width, Screen.height) * UIRoot.GetPixelSizeAdjustment(gameObject);
	}

	public float width
	{
		get { return GetViewSize().x; }
	}

	public float height
	{
		get { return GetViewSize().y; }
	}

	public override Vector3[] localCorners
	{
		get
		{
			if (mClipping == UIDrawCall.Clipping.None)
			{
				Vector3[] corners = worldCorners;
				for (int i = 0; i < 4; ++i)
					corners[i] = cachedTransform.InverseTransformPoint(corners[i]);
				return corners;
			}
			return ClipCorners();
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Camera cam = mClipping == UIDrawCall.Clipping.None ? NGUITools.FindCameraForLayer(gameObject.layer) : null;
			if (cam != null)
			{
				float dist = Vector3.Dot(cachedTransform.position - cam.transform.position, cam.transform.forward);
				return new[]
				{
					cam.ViewportToWorldPoint(new Vector3(0f, 0f, dist)), cam.ViewportToWorldPoint(new Vector3(0f, 1f, dist)),
					cam.ViewportToWorldPoint(new Vector3(1f, 1f, dist)), cam.ViewportToWorldPoint(new Vector3(1f, 0f, dist)),
				};
			}
			Vector3[] corners = ClipCorners();
			for (int i = 0; i < 4; ++i)
				corners[i] = cachedTransform.TransformPoint(corners[i]);
			return corners;
		}
	}

	Vector3[] ClipCorners()
	{
		Vector4 cr = finalClipRegion;
		float x0 = cr.x - 0.5f * cr.z, y0 = cr.y - 0.5f * cr.w, x1 = x0 + cr.z, y1 = y0 + cr.w;
		return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
	}

	// A widget is visible when its rectangle overlaps the clip region of every clipping panel above it.
	public bool IsVisible(UIWidget w)
	{
		return IsVisible(w.worldCorners);
	}

	/// <summary>
	/// This stub never checks the panel's own alpha, whereas NGUI's point test returns false when
	/// that alpha is below 0.001.
	/// </summary>
	public bool IsVisible(Vector3 worldPos)
	{
		return IsVisible(new[] { worldPos });
	}

	bool IsVisible(Vector3[] points)
	{
		for (UIPanel p = this; p != null; p = p.cachedTransform.parent != null ? NGUITools.FindInParents<UIPanel>(p.cachedTransform.parent) : null)
		{
			if (!p.hasClipping)
				continue;
			Vector4 cr = p.finalClipRegion;
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
			foreach (Vector3 point in points)
			{
				Vector2 v = p.cachedTransform.InverseTransformPoint(point);
				min = Vector2.Min(min, v);
				max = Vector2.Max(max, v);
			}
			if (max.x < cr.x - 0.5f * cr.z || min.x > cr.x + 0.5f * cr.z || max.y < cr.y - 0.5f * cr.w || min.y > cr.y + 0.5f * cr.w)
				return false;
		}
		return true;
	}

	// Widget lists and draw calls only serve drawing, which the stand-in does not do.
	public void AddWidgetWithoutSorting(UIWidget w)
	{
	}

	public void RemoveWidget(UIWidget w)
	{
	}

	public void UpdateWidgetDrawcall(UIWidget w)
	{
	}
}
