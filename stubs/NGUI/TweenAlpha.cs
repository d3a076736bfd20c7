// Stand-in for NGUI's TweenAlpha: tweens the alpha of a UIRect (widget or panel).
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;

	public float value
	{
		get
		{
			Cache();
			return mRect != null ? mRect.alpha : 1f;
		}
		set
		{
			Cache();
			if (mRect != null)
				mRect.alpha = value;
		}
	}

	/// <summary>
	/// Only UIRect is sought; NGUI also tweens a SpriteRenderer, material or light.
	/// </summary>
	void Cache()
	{
		if (mRect == null)
			mRect = GetComponent<UIRect>() ?? GetComponentInChildren<UIRect>();
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration, delay);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
