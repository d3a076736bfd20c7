// Stand-in for NGUI's UIProgressBar: a value from 0 to 1 shown by the foreground widget's fill and a thumb.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection
	{
		LeftToRight,
		RightToLeft,
		BottomToTop,
		TopToBottom,
	}

	public delegate void OnDragFinished();

	public OnDragFinished onDragFinished;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	// Optional in NGUI (null: none, or found at run time), so the prefab stand-in leaves it empty.
	[System.NonSerialized] public Transform thumb;
	/// <summary>
	/// Not serialized and given no public setter, so mBG and mFG stay null unless a subclass
	/// assigns them. NGUI serializes them and sets them through backgroundWidget and
	/// foregroundWidget.
	/// </summary>
	[System.NonSerialized] protected UIWidget mBG;
	[System.NonSerialized] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;
	[SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;

	protected bool mIsDirty = false;
	protected float mOffset = 0f;

	public Transform cachedTransform
	{
		get { return transform; }
	}

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val)
				return;
			mValue = val;
			// NGUI also sets UIProgressBar.current to this bar while onChange runs; this stub has
			// no such field.
			if (NGUITools.GetActive(this))
				EventDelegate.Execute(onChange);
			ForceUpdate();
		}
	}

	public bool isHorizontal
	{
		get { return mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft; }
	}

	public bool isInverted
	{
		get { return mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom; }
	}

	protected void Start()
	{
		OnStart();
		EventDelegate.Execute(onChange);
		ForceUpdate();
	}

	protected virtual void OnStart()
	{
	}

	protected void Update()
	{
		if (mIsDirty)
			ForceUpdate();
	}

	protected float ScreenToValue(Vector2 screenPos)
	{
		// Takes the event camera's screen-to-world point directly, where NGUI intersects a camera
		// ray with the bar's plane.
		Camera cam = UICamera.currentCamera;
		if (cam == null)
			return value;
		return LocalToValue(cachedTransform.InverseTransformPoint(cam.ScreenToWorldPoint(screenPos)));
	}

	protected virtual float LocalToValue(Vector2 localPos)
	{
		if (mFG == null)
			return value;
		Vector3[] corners = mFG.localCorners;
		Vector3 size = corners[2] - corners[0];
		float diff = isHorizontal ? (localPos.x - corners[0].x) / size.x : (localPos.y - corners[0].y) / size.y;
		return isInverted ? 1f - diff : diff;
	}

	public virtual void ForceUpdate()
	{
		mIsDirty = false;
		bool turnOff = false;
		if (mFG != null)
		{
			UIBasicSprite sprite = mFG as UIBasicSprite;
			if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
			{
				if (sprite.fillDirection == UIBasicSprite.FillDirection.Horizontal || sprite.fillDirection == UIBasicSprite.FillDirection.Vertical)
				{
					sprite.fillDirection = isHorizontal ? UIBasicSprite.FillDirection.Horizontal : UIBasicSprite.FillDirection.Vertical;
					sprite.invert = isInverted;
				}
				sprite.fillAmount = value;
			}
			else
			{
				if (isHorizontal)
					mFG.drawRegion = isInverted ? new Vector4(1f - value, 0f, 1f, 1f) : new Vector4(0f, 0f, value, 1f);
				else
					mFG.drawRegion = isInverted ? new Vector4(0f, 1f - value, 1f, 1f) : new Vector4(0f, 0f, 1f, value);
				mFG.enabled = true;
				turnOff = value < 0.001f;
			}
		}

		if (thumb != null && (mFG != null || mBG != null))
		{
			UIWidget w = mFG != null ? mFG : mBG;
			Vector3[] corners = w.localCorners;
			Vector4 br = w.border;
			corners[0].x += br.x;
			corners[1].x += br.x;
			corners[2].x -= br.z;
			corners[3].x -= br.z;
			corners[0].y += br.y;
			corners[1].y -= br.w;
			corners[2].y -= br.w;
			corners[3].y += br.y;
			for (int i = 0; i < 4; ++i)
				corners[i] = w.cachedTransform.TransformPoint(corners[i]);
			Vector3 v0 = isHorizontal ? Vector3.Lerp(corners[0], corners[1], 0.5f) : Vector3.Lerp(corners[0], corners[3], 0.5f);
			Vector3 v1 = isHorizontal ? Vector3.Lerp(corners[2], corners[3], 0.5f) : Vector3.Lerp(corners[1], corners[2], 0.5f);
			SetThumbPosition(Vector3.Lerp(v0, v1, isInverted ? 1f - value : value));
		}

		if (turnOff)
			mFG.enabled = false;
	}

	protected void SetThumbPosition(Vector3 worldPos)
	{
		Transform p = thumb.parent;
		if (p != null)
		{
			worldPos = p.InverseTransformPoint(worldPos);
			worldPos.x = Mathf.Round(worldPos.x);
			worldPos.y = Mathf.Round(worldPos.y);
			worldPos.z = 0f;
			if (Vector3.Distance(thumb.localPosition, worldPos) > 0.001f)
				thumb.localPosition = worldPos;
		}
		else if (Vector3.Distance(thumb.position, worldPos) > 0.00001f)
			thumb.position = worldPos;
	}
}
