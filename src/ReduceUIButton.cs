/*
 * Opens and closes a tray by playing a list of tweens in opposite directions from one button.
 * Reversing the tweens counts as opening the tray. When the tray opens with no piece in it on a
 * big field, a close is scheduled for two seconds later. When the first tween finishes, the scroll
 * mask's collider is enabled to match the tray state.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Shared.Engine;
using UnityEngine;

public class ReduceUIButton : MonoBehaviour
{
	public TweenPosition powerUpsTween;
	public Collider2D scrollMaskCollider;
	public List<UITweener> tweens;
	private const float tweenDuration = 0.3f;
	/// <summary>
	/// The value is 1 when the tray is open and -1 when it is closed, set from whichever tween was
	/// handled last.
	/// </summary>
	private int tweenFactor = 1;
	private IEnumerator _methodClose;

	public bool IsTrayOpened
	{
		get { return tweenFactor > 0; }
	}

	private void Start()
	{
		tweens.ForEach(x => x.duration = tweenDuration);
		// SetOnFinished replaces earlier callbacks; OnEnable sets it again because OnDisable
		// clears them.
		tweens[0].SetOnFinished(onTweenFinished);
		UIEventListener.Get(gameObject).onClick = toggleButtons;
	}

	private void OnEnable()
	{
		tweens[0].SetOnFinished(onTweenFinished);
	}

	private void OnDisable()
	{
		unsubscribeListeners();
	}

	private void OnDestroy()
	{
		StopCoroutine(closeTrayWithDelay());
		Puzzle.OnGameStart -= CloseTrayWithDelay;
		unsubscribeListeners();
	}

	private void unsubscribeListeners()
	{
		tweens[0].onFinished.Clear();
	}

	private void toggleButtons(GameObject go)
	{
		// Each tween flips direction based on its own current factor.
		tweens.ForEach(x =>
		{
			if (x.tweenFactor > 0f)
			{
				x.PlayReverse();
				tweenFactor = 1;
			}
			else
			{
				x.PlayForward();
				tweenFactor = -1;
			}
		});

		// Opening this tray also closes the power-up tray if it is out.
		if (powerUpsTween.tweenFactor > 0f && tweenFactor > 0)
			powerUpsTween.PlayReverse();

		// Opening schedules a close when the tray is empty, and closing cancels any pending close.
		if (tweenFactor > 0)
		{
			if (!Puzzle.Instance.isExistPieceInTray)
				CloseTrayWithDelay();
		}
		else
			Stop();
	}

	private void onTweenFinished()
	{
		// The collider is set after the tween completes, not when the toggle starts.
		scrollMaskCollider.enabled = IsTrayOpened;
	}

	public void CloseTrayWithDelay()
	{
		if (GameState.IsBigFieldEnabled && !Puzzle.Instance.isExistPieceInTray)
		{
			// The enumerator is kept so Stop can cancel this exact coroutine.
			_methodClose = closeTrayWithDelay();
			StartCoroutine(_methodClose);
		}
	}

	private IEnumerator closeTrayWithDelay()
	{
		yield return new WaitForSeconds(2);

		// The close is skipped if the game menu is open when the delay ends.
		if (!Puzzle.Instance.IsGameMenuOpened)
			CloseTray();
	}

	public void OpenTray()
	{
		// A tween factor above zero here means the tray is closed, so the pending close is
		// cancelled and the tray is toggled open.
		if (tweens.Exists(item => item.tweenFactor > 0f))
		{
			Stop();
			toggleButtons(gameObject);
		}
	}

	public void CloseTray()
	{
		// The tray is toggled only when some tween sits exactly at its start.
		if (tweens.Exists(item => item.tweenFactor == 0f))
			toggleButtons(gameObject);
	}

	public void Stop()
	{
		if (_methodClose != null)
			StopCoroutine(_methodClose);
	}
}
