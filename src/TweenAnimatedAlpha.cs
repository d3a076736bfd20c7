/*
 * UITweener drives OnUpdate with a factor from 0 to 1, which maps linearly from the from value to
 * the to value.
 */
using UnityEngine;

// Tweens the alpha of an AnimatedAlpha component.
public class TweenAnimatedAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	private AnimatedAlpha mAnimatedAlpha;

	public float value
	{
		get
		{
			Cache();
			return mAnimatedAlpha.alpha;
		}
		set
		{
			Cache();
			mAnimatedAlpha.alpha = value;
		}
	}

	/// <summary>
	/// Looks the component up once, on first access, and reuses it afterwards.
	/// </summary>
	private void Cache()
	{
		if (mAnimatedAlpha == null)
		{
			mAnimatedAlpha = GetComponent<AnimatedAlpha>();
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	/// <summary>
	/// The tween starts from the current alpha; a zero or negative duration jumps straight to the
	/// target and disables the tweener.
	/// </summary>
	public static TweenAnimatedAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAnimatedAlpha comp = Begin<TweenAnimatedAlpha>(go, duration);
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
