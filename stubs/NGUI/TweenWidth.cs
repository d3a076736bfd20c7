// Stand-in for NGUI's TweenWidth: tweens the width of a widget.
using UnityEngine;

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	UIWidget mWidget;

	public int value
	{
		get
		{
			if (mWidget == null)
				mWidget = GetComponent<UIWidget>();
			return mWidget.width;
		}
		set
		{
			if (mWidget == null)
				mWidget = GetComponent<UIWidget>();
			mWidget.width = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// No updateTable; NGUI can reposition a parent UITable each step.
		value = Mathf.RoundToInt(from * (1f - factor) + to * factor);
	}

	public static TweenWidth Begin(UIWidget widget, float duration, int width, float delay = 0f)
	{
		TweenWidth comp = Begin<TweenWidth>(widget.gameObject, duration, delay);
		comp.from = widget.width;
		comp.to = width;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
