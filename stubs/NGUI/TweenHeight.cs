// Stand-in for NGUI's TweenHeight: tweens the height of a widget.
using UnityEngine;

/// <summary>
/// Has no Begin, unlike NGUI's TweenHeight.
/// </summary>
public class TweenHeight : UITweener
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
			return mWidget.height;
		}
		set
		{
			if (mWidget == null)
				mWidget = GetComponent<UIWidget>();
			mWidget.height = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.RoundToInt(from * (1f - factor) + to * factor);
	}
}
