// Stand-in for NGUI's UIScrollView: drags move the content (panel transform and clip offset), with momentum and springs.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool iOSDragEmulation = true;
	public float momentumAmount = 35f;
	public float dampenStrength = 9f;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public OnDragNotification onMomentumMove;
	// Optional in NGUI (null: none, or found at run time), so the prefab stand-in leaves it empty.
	[System.NonSerialized] public UIProgressBar horizontalScrollBar;
	[System.NonSerialized] public UIProgressBar verticalScrollBar;
	[System.NonSerialized] public UICenterOnChild centerOnChild = null;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected Vector3 mLastPos;
	protected bool mPressed = false;
	protected Vector3 mMomentum = Vector3.zero;
	protected bool mIgnoreCallbacks = false;
	protected bool mShouldMove = false;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
				mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	/// <summary>
	/// Recomputed from the widgets on every read. NGUI caches these bounds and recomputes them only
	/// after a reset, such as UpdateScrollbars(true) or a press, so here the recalculateBounds
	/// argument changes nothing.
	/// </summary>
	public Bounds bounds
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	public Vector3 currentMomentum
	{
		get { return mMomentum; }
	}

	/// <summary>
	/// A panel with no clipping is left as it is, where NGUI's Awake switches it to
	/// ConstrainButDontClip. With no clipping, a release here never restricts the content.
	/// </summary>
	void Awake()
	{
		mTrans = transform;
		mPanel = GetComponent<UIPanel>();
	}

	void Start()
	{
		if (horizontalScrollBar != null)
			EventDelegate.Add(horizontalScrollBar.onChange, new EventDelegate(OnScrollBar));
		if (verticalScrollBar != null)
			EventDelegate.Add(verticalScrollBar.onChange, new EventDelegate(OnScrollBar));
		UpdateScrollbars(true);
	}

	public bool RestrictWithinBounds(bool instant)
	{
		return RestrictWithinBounds(instant, true, true);
	}

	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		if (panel == null)
			return false;
		Vector3 constraint = CalculateConstrainOffset(bounds);
		if (!horizontal)
			constraint.x = 0f;
		if (!vertical)
			constraint.y = 0f;
		if (constraint.sqrMagnitude <= 0.1f)
			return false;
		if (!instant && dragEffect == DragEffect.MomentumAndSpring)
		{
			Vector3 pos = mTrans.localPosition + constraint;
			pos.x = Mathf.Round(pos.x);
			pos.y = Mathf.Round(pos.y);
			SpringPanel.Begin(mPanel.gameObject, pos, 8f);
		}
		else
		{
			MoveRelative(constraint);
			if (Mathf.Abs(constraint.x) > 0.01f)
				mMomentum.x = 0;
			if (Mathf.Abs(constraint.y) > 0.01f)
				mMomentum.y = 0;
			if (Mathf.Abs(constraint.z) > 0.01f)
				mMomentum.z = 0;
		}
		return true;
	}

	// UIPanel.CalculateConstrainOffset with NGUIMath.ConstrainRect: how far the content must move to fill the clip area.
	Vector3 CalculateConstrainOffset(Bounds b)
	{
		Vector4 cr = panel.finalClipRegion;
		Vector2 minArea = new Vector2(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f);
		Vector2 maxArea = new Vector2(cr.x + cr.z * 0.5f, cr.y + cr.w * 0.5f);
		Vector2 minRect = b.min;
		Vector2 maxRect = b.max;
		Vector2 offset = Vector2.zero;
		float contentX = maxRect.x - minRect.x;
		float contentY = maxRect.y - minRect.y;
		if (contentX > maxArea.x - minArea.x)
		{
			float diff = contentX - (maxArea.x - minArea.x);
			minArea.x -= diff;
			maxArea.x += diff;
		}
		if (contentY > maxArea.y - minArea.y)
		{
			float diff = contentY - (maxArea.y - minArea.y);
			minArea.y -= diff;
			maxArea.y += diff;
		}
		if (minRect.x < minArea.x)
			offset.x += minArea.x - minRect.x;
		if (maxRect.x > maxArea.x)
			offset.x -= maxRect.x - maxArea.x;
		if (minRect.y < minArea.y)
			offset.y += minArea.y - minRect.y;
		if (maxRect.y > maxArea.y)
			offset.y -= maxRect.y - maxArea.y;
		return offset;
	}

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null)
			sp.enabled = false;
	}

	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (panel == null || (horizontalScrollBar == null && verticalScrollBar == null))
			return;
		Bounds b = bounds;
		Vector4 clip = mPanel.finalClipRegion;
		if (horizontalScrollBar != null && b.max.x > b.min.x)
			UpdateScrollbar(horizontalScrollBar, b.min.x, b.max.x, clip.x, clip.z, mPanel.clipSoftness.x, false);
		if (verticalScrollBar != null && b.max.y > b.min.y)
			UpdateScrollbar(verticalScrollBar, b.min.y, b.max.y, clip.y, clip.w, mPanel.clipSoftness.y, true);
	}

	void UpdateScrollbar(UIProgressBar slider, float bmin, float bmax, float clipCenter, float clipSize, float softness, bool inverted)
	{
		int intViewSize = Mathf.RoundToInt(clipSize);
		if ((intViewSize & 1) != 0)
			intViewSize -= 1;
		float halfViewSize = Mathf.Round(intViewSize * 0.5f);
		if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
			halfViewSize -= softness;
		float contentSize = bmax - bmin;
		float viewSize = halfViewSize * 2f;
		float contentMin = clipCenter - halfViewSize - bmin;
		float contentMax = bmax - (clipCenter + halfViewSize);
		if (inverted)
		{
			float t = contentMin;
			contentMin = contentMax;
			contentMax = t;
		}

		mIgnoreCallbacks = true;
		float contentPadding;
		if (viewSize < contentSize)
		{
			contentMin = Mathf.Clamp01(contentMin / contentSize);
			contentMax = Mathf.Clamp01(contentMax / contentSize);
			contentPadding = contentMin + contentMax;
			slider.value = contentPadding > 0.001f ? contentMin / contentPadding : (inverted ? 0f : 1f);
		}
		else
		{
			contentMin = Mathf.Clamp01(-contentMin / contentSize);
			contentMax = Mathf.Clamp01(-contentMax / contentSize);
			contentPadding = contentMin + contentMax;
			slider.value = contentPadding > 0.001f ? contentMin / contentPadding : (inverted ? 0f : 1f);
			if (contentSize > 0)
			{
				contentMin = Mathf.Clamp01(contentMin / contentSize);
				contentMax = Mathf.Clamp01(contentMax / contentSize);
				contentPadding = contentMin + contentMax;
			}
		}
		UIScrollBar sb = slider as UIScrollBar;
		if (sb != null)
			sb.barSize = 1f - contentPadding;
		mIgnoreCallbacks = false;
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (panel == null)
			return;
		DisableSpring();
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y)
			return;
		Vector4 clip = mPanel.finalClipRegion;
		float hx = clip.z * 0.5f;
		float hy = clip.w * 0.5f;
		float left = b.min.x + hx;
		float right = b.max.x - hx;
		float bottom = b.min.y + hy;
		float top = b.max.y - hy;
		if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
		{
			left -= mPanel.clipSoftness.x;
			right += mPanel.clipSoftness.x;
			bottom -= mPanel.clipSoftness.y;
			top += mPanel.clipSoftness.y;
		}
		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);
		if (!updateScrollbars)
		{
			Vector3 pos = mTrans.localPosition;
			if (canMoveHorizontally)
				pos.x += clip.x - ox;
			if (canMoveVertically)
				pos.y += clip.y - oy;
			mTrans.localPosition = pos;
		}
		if (canMoveHorizontally)
			clip.x = ox;
		if (canMoveVertically)
			clip.y = oy;
		Vector4 cr = mPanel.baseClipRegion;
		mPanel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
		if (updateScrollbars)
			UpdateScrollbars(false);
	}

	// The panel x position at which the content starts, negated, as ResetPosition would place it.
	public float GetStartScrollXPosition()
	{
		Vector4 clip = panel.finalClipRegion;
		float left = bounds.min.x + clip.z * 0.5f;
		if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
			left -= mPanel.clipSoftness.x;
		return left - clip.x - mTrans.localPosition.x;
	}

	public void ResetPosition()
	{
		if (!NGUITools.GetActive(this))
			return;
		// Always (0, 0), the top-left start that NGUI's default contentPivot gives; this stub has
		// no contentPivot.
		SetDragAmount(0f, 0f, false);
		SetDragAmount(0f, 0f, true);
	}

	void OnScrollBar()
	{
		if (mIgnoreCallbacks)
			return;
		mIgnoreCallbacks = true;
		float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
		float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
		SetDragAmount(x, y, false);
		mIgnoreCallbacks = false;
	}

	public virtual void MoveRelative(Vector3 relative)
	{
		mTrans.localPosition += relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		mPanel.clipOffset = co;
		UpdateScrollbars(false);
	}

	public void MoveAbsolute(Vector3 absolute)
	{
		Vector3 a = mTrans.InverseTransformPoint(absolute);
		Vector3 b = mTrans.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	public void Press(bool pressed)
	{
		if (!enabled || !NGUITools.GetActive(gameObject))
			return;
		// Set for every press, where NGUI first checks whether the content overflows the clip area
		// and drops the press when it does not. NGUI also ignores a press that repeats the current
		// state and raises onDragStarted and onDragFinished, which this stub lacks.
		mShouldMove = true;
		mPressed = pressed;
		if (pressed)
		{
			mMomentum = Vector3.zero;
			DisableSpring();
			if (UICamera.currentCamera != null)
				mLastPos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastEventPosition);
			Vector2 co = panel.clipOffset;
			co.x = Mathf.Round(co.x);
			co.y = Mathf.Round(co.y);
			mPanel.clipOffset = co;
			Vector3 v = mTrans.localPosition;
			v.x = Mathf.Round(v.x);
			v.y = Mathf.Round(v.y);
			mTrans.localPosition = v;
		}
		else if (centerOnChild)
			centerOnChild.Recenter();
		else if (restrictWithinPanel && panel.clipping != UIDrawCall.Clipping.None)
			RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
	}

	public void Drag()
	{
		if (!enabled || !NGUITools.GetActive(gameObject) || !mShouldMove || UICamera.currentCamera == null || UICamera.currentTouch == null)
			return;
		// Takes the camera's screen-to-world point directly, where NGUI intersects a ray with the
		// plane it records at the press.
		Vector3 currentPos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
		Vector3 offset = currentPos - mLastPos;
		mLastPos = currentPos;
		if (offset.x != 0f || offset.y != 0f || offset.z != 0f)
		{
			offset = mTrans.InverseTransformDirection(offset);
			if (movement == Movement.Horizontal)
			{
				offset.y = 0f;
				offset.z = 0f;
			}
			else if (movement == Movement.Vertical)
			{
				offset.x = 0f;
				offset.z = 0f;
			}
			else if (movement == Movement.Unrestricted)
				offset.z = 0f;
			else
				offset.Scale((Vector3)customMovement);
			offset = mTrans.TransformDirection(offset);
		}

		if (dragEffect == DragEffect.None)
			mMomentum = Vector3.zero;
		else
			mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);

		if (!iOSDragEmulation || dragEffect != DragEffect.MomentumAndSpring)
			MoveAbsolute(offset);
		else
		{
			Vector3 constraint = CalculateConstrainOffset(bounds);
			if (movement == Movement.Horizontal)
				constraint.y = 0f;
			else if (movement == Movement.Vertical)
				constraint.x = 0f;
			if (constraint.magnitude > 1f)
			{
				MoveAbsolute(offset * 0.5f);
				mMomentum *= 0.5f;
			}
			else
				MoveAbsolute(offset);
		}

		if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None && dragEffect != DragEffect.MomentumAndSpring)
			RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
	}

	void LateUpdate()
	{
		if (!mShouldMove || panel == null)
			return;
		// Unlike NGUI's LateUpdate, this one reads no scroll wheel, fades no scroll bars and
		// raises no onStoppedMoving.
		float delta = RealTime.deltaTime;
		if (mPressed)
		{
			SpringDampen(ref mMomentum, 9f, delta);
			return;
		}
		if (mMomentum.magnitude > 0.0001f)
		{
			MoveAbsolute(SpringDampen(ref mMomentum, dampenStrength, delta));
			if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None)
			{
				if (NGUITools.GetActive(centerOnChild))
				{
					if (centerOnChild.nextPageThreshold != 0f)
						mMomentum = Vector3.zero;
					else
						centerOnChild.Recenter();
				}
				else
					RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
			}
			if (onMomentumMove != null)
				onMomentumMove();
		}
		else
		{
			mMomentum = Vector3.zero;
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp != null && sp.enabled)
				return;
			mShouldMove = false;
		}
	}

	// NGUIMath.SpringDampen: the distance covered in deltaTime while the velocity decays.
	internal static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		if (deltaTime > 1f)
			deltaTime = 1f;
		float dampeningFactor = 1f - strength * 0.001f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float totalDampening = Mathf.Pow(dampeningFactor, ms);
		Vector3 vTotal = velocity * ((totalDampening - 1f) / (float)System.Math.Log(dampeningFactor));
		velocity = velocity * totalDampening;
		return vTotal * 0.06f;
	}
}
