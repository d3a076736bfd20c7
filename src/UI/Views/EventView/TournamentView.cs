/*
 * Tournament panel button. A click starts a coroutine that plays the rotation tweens together with
 * a click sound, then stops and rewinds them once the clip's length has passed.
 */
using System;
using System.Collections;
using UnityEngine;
using Utils.Timer;

namespace UI.Views.EventView
{
	public class TournamentView : MonoBehaviour
	{
		#region Fields
		private SpecialMiniGameTimer timer = new SpecialMiniGameTimer();
		[SerializeField]
		private TimerControl miniGameTimerControl;

		public AudioClip ClickSound;
		public TweenRotation[] Animations;

		private bool      isClipFinished = true;
		#endregion

		#region Properties
		private DateTime timerExpirationDate
		{
			get
			{
				return new DateTime();
			}
		}
		#endregion

		#region Methods
		void Start()
		{
			this.initMiniGameTimer();
		}

		private void initMiniGameTimer()
		{
		}

		private void OnClick()
		{
			// Clicks are ignored until the previous run has finished.
			if (isClipFinished)
			{
				StartCoroutine(PlaySound());
			}
		}

		private IEnumerator PlaySound()
		{
			isClipFinished = false;
			for (int i = 0; i < Animations.LongLength; i++)
			{
				Animations[i].enabled = true;
				Animations[i].PlayForward();
			}

			if (MusicPlayer.isSoundEnabled)
			{
				MusicPlayer.SoundsSource.PlayOneShot(ClickSound);
			}
			// The wait uses the clip length even when sound is off, so the tweens still run that
			// long.
			yield return new WaitForSeconds(ClickSound.length);

			for(int i = 0; i < Animations.LongLength; i++)
			{
				Animations[i].enabled = false;
				// A factor of 0 returns each tween to its starting pose.
				Animations[i].tweenFactor = 0;
			}
			isClipFinished = true;
		}

		#endregion

		#region

		private class SpecialMiniGameTimer : AbstractTimer
		{
		}
		#endregion
	}
}
