using UnityEngine;

// Tweens the font size of a UILabel.
public class TweenLabel : UITweener
{
	public int from = 1;
	public int to = 1;

	private UILabel mLabel;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
		}
		mLabel.fontSize = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
	}
}
