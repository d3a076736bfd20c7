// Stand-in for NGUI's UISlider: a progress bar the player sets by pressing or dragging its background or thumb.
using UnityEngine;

public class UISlider : UIProgressBar
{
	protected override void OnStart()
	{
		GameObject bg = mBG != null && (mBG.GetComponent<Collider>() != null || mBG.GetComponent<Collider2D>() != null) ? mBG.gameObject : gameObject;
		UIEventListener bgl = UIEventListener.Get(bg);
		bgl.onPress += OnPressBackground;
		bgl.onDrag += OnDragBackground;
		if (thumb != null && (thumb.GetComponent<Collider>() != null || thumb.GetComponent<Collider2D>() != null) && (mFG == null || thumb != mFG.cachedTransform))
		{
			UIEventListener fgl = UIEventListener.Get(thumb.gameObject);
			fgl.onPress += OnPressForeground;
			fgl.onDrag += OnDragForeground;
		}
	}

	protected void OnPressBackground(GameObject go, bool isPressed)
	{
		value = ScreenToValue(UICamera.lastEventPosition);
		if (!isPressed && onDragFinished != null)
			onDragFinished();
	}

	protected void OnDragBackground(GameObject go, Vector2 delta)
	{
		value = ScreenToValue(UICamera.lastEventPosition);
	}

	protected void OnPressForeground(GameObject go, bool isPressed)
	{
		if (isPressed)
			mOffset = mFG == null ? 0f : value - ScreenToValue(UICamera.lastEventPosition);
		else if (onDragFinished != null)
			onDragFinished();
	}

	protected void OnDragForeground(GameObject go, Vector2 delta)
	{
		value = mOffset + ScreenToValue(UICamera.lastEventPosition);
	}
}
