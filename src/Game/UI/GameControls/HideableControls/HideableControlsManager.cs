/*
 * Collects every IHideableControl in the scene and drives them as one group, refusing to toggle,
 * show or hide while any of them is still animating. Opening starts a timer: a coroutine polls
 * each frame until the close time passes and then hides the panels. Using any control, or holding
 * a puzzle piece, pushes that close time two seconds past the current time.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Shared.Engine;
using UnityEngine;

namespace Game.UI.GameControls.HideableControls
{
	public class HideableControlsManager : MonoBehaviour, IHideableControlManager
	{
		private List<IHideableControl> _hideableControls;
		private bool _isControlsOpened;
		private float _timeToCloseControls;

		/// <summary>
		/// With an empty list this returns false.
		/// </summary>
		public bool IsAnyAnimating
		{
			get
			{
				for (int i = 0; i < _hideableControls.Count; i++)
				{
					if (_hideableControls[i].IsAnimating)
						return true;
				}
				return false;
			}
		}

		public void Init()
		{
			_hideableControls = new List<IHideableControl>();
			// Each found control is initialized with this manager, so its clicks and swipes come
			// back here.
			_hideableControls.AddRange(InterfaceHelper.FindObjects<IHideableControl>(false));
			_hideableControls.ForEach(x => x.Init(this));
		}

		public void Dispose()
		{
			_hideableControls.ForEach(x => x.Dispose());
		}

		public void ToggleControls()
		{
			if (IsAnyAnimating)
				return;

			_hideableControls.ForEach(x => x.Toggle());
			// The flag flips only after the panels have toggled, and the hide timer starts only
			// when the flag now reads open.
			_isControlsOpened = !_isControlsOpened;
			startHideDelayIfNeed();
		}

		public void HideControls()
		{
			if (IsAnyAnimating)
				return;

			_hideableControls.ForEach(x => x.Hide());
			_isControlsOpened = false;
			// Stopping coroutines cancels any pending automatic hide.
			StopAllCoroutines();
		}

		public void ShowControls()
		{
			if (IsAnyAnimating)
				return;

			_hideableControls.ForEach(x => x.Show());
			_isControlsOpened = true;
			StopAllCoroutines();
			startHideDelayIfNeed();
		}

		public void AnyControlWasCalled()
		{
			updateCloseTime();
		}


		private void startHideDelayIfNeed()
		{
			if (_isControlsOpened)
			{
				updateCloseTime();
				StartCoroutine(hideControlsDelay());
			}
			else
				StopAllCoroutines();
		}

		private void updateCloseTime()
		{
			// For example, at Time.time 10 the panels close at 12 unless the deadline is pushed
			// again.
			_timeToCloseControls = Time.time + 2;
		}

		private IEnumerator hideControlsDelay()
		{
			// The loop re-reads the deadline every frame, so updateCloseTime extends a wait that
			// is already running.
			while (Time.time < _timeToCloseControls)
			{
				yield return null;
			}
			HideControls();
		}


		private void Update()
		{
			// Holding a piece keeps pushing the deadline back, so the panels stay open during a
			// drag.
			if (Draggable.IsAnyPiecePicked)
				updateCloseTime();
		}


		public void SetActiveControls(bool isActive)
		{
			_hideableControls.ForEach(x => x.SetActive(isActive));
		}
	}
}
