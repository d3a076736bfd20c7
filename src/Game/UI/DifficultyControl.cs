/*
 * Runs the difficulty selector popup: a fade, a sliding selector, a play-button scale effect, a
 * rotation toggle and a "done" label. Show fades the popup in; when the fade ends, the selector
 * slides in, and when the slide ends, the play button animates. Hide runs the chain backwards: the
 * slide goes back, the play button resets, then the fade reverses. Each finished fade passes the
 * current show flag to the callback given to Init. Init also subscribes to camera presses, so a
 * release outside the selector closes the popup.
 */
using System;
using PuzzleGame.Game.Piece;
using SavedGames.Utils;
using UnityEngine;

namespace Game.UI
{
	public class DifficultyControl : MonoBehaviour
	{
		[SerializeField]
		private UILabel coinsReward;
		[SerializeField]
		private UILabel piggyReward;
        [SerializeField]
        private GameObject _rotationButton;
        [SerializeField]
        private UIToggle _rotationToggle;
        [SerializeField]
        private UISprite _rotationOn;
        [SerializeField]
        private UISprite _rotationOff;

        [SerializeField]
		private GameObject coinsRewardPlace;
		[SerializeField]
		private GameObject piggyRewardPlace;
		[SerializeField]
		private UILabel rewardLabel;
		[SerializeField]
		private TweenPosition RewardTweenPosition;
		[SerializeField]
		private UILabel DoneLabel;
		[SerializeField]
		private TweenPosition _SelectorDifficultyTweenPosition;
		[SerializeField]
		private TweenScale _PlayBtnTweenScale;

		private TweenAlpha _tweenAlpha;
		/// <summary>
		/// Direction of the current show/hide chain, read by both tween-finished handlers.
		/// </summary>
		bool show;
		private ModeTogglesHolder _modeTogglesHolder;
		private bool _isInit;
		private Action<bool> OnViewStateChanged;

		public bool Active
		{
			// True only once the fade has fully reached 1.
			get { return _tweenAlpha.value == 1; }
		}

		private const float TweenSpeed = .3f;
		
		public void Init(Action<bool> OnViewStateChangedHided)
		{
            // Colours the on sprite pink and the off sprite grey.
            _rotationOn.color = new Color32(255, 24, 124, 255);
            _rotationOff.color = new Color32(102, 102, 102, 255);

            OnViewStateChanged = OnViewStateChangedHided;
			_tweenAlpha = GetComponent<TweenAlpha>();
			// The fade and slide finish handlers set here chain the show and hide steps.
			_tweenAlpha.SetOnFinished(onTweenAlphaFinished);

			_SelectorDifficultyTweenPosition.duration = TweenSpeed;
			_SelectorDifficultyTweenPosition.SetOnFinished(onTweenPositionFinished);

            _modeTogglesHolder = GetComponentInChildren<ModeTogglesHolder>();
            _modeTogglesHolder.Init();
            _modeTogglesHolder.isPackagesBuilded = true;
            _modeTogglesHolder.UpdateMode();
            
            updateToggleState();

            SubscribeListener();

            // UpdateModes does nothing until this is set.
            _isInit = true;
		}

		void SubscribeListener()
		{
			UICamera.onPress += OnCameraPress;
			ModeTogglesHolder.DifficultyInfoUpdater += updateDifficulty;
            UIEventListener.Get(_rotationButton).onClick = onRotationToggleClick;
		}

		public void Show()
		{
			show = true;
            updateToggleState();
			_tweenAlpha.PlayForward();
		}

		void onTweenAlphaFinished()
		{
			// Fires on both the fade-in and fade-out ends, with true or false.
			OnViewStateChanged.CallActionIfNotNull(show);

			if(!show)
				return;

			// Only the fade-in starts the slide. On hide, the slide has already run before the
			// fade.
			_SelectorDifficultyTweenPosition.Toggle();
		}

		void onTweenPositionFinished()
		{
			if(show)
				_PlayBtnTweenScale.PlayForward();
			else
			{
				// Hiding resets the play-button scale and disables it before fading out.
				_PlayBtnTweenScale.ResetToBeginning();
				_PlayBtnTweenScale.enabled = false;
			}

			if(show)
				return;

			_tweenAlpha.PlayReverse();
		}

		public void Hide()
		{
			show = false;
			_SelectorDifficultyTweenPosition.Toggle();
		}


		void OnCameraPress(GameObject go, bool isPressed)
		{
			// Hides only on a release over an object not tagged SelectorDifficulty, while the
			// selector is partly or fully slid out and its tween component is not active and
			// enabled.
			if (!go.tag.Equals("SelectorDifficulty") && !isPressed && _SelectorDifficultyTweenPosition.tweenFactor > 0 && !_SelectorDifficultyTweenPosition.isActiveAndEnabled)
				Hide();
		}

		void UnsubscribeListener()
		{
			// Clearing the callback means any fade that finishes later notifies no one.
			OnViewStateChanged = null;
			UICamera.onPress -= OnCameraPress;
			ModeTogglesHolder.DifficultyInfoUpdater -= updateDifficulty;
            UIEventListener.Get(_rotationButton).onClick = null;
		}

        private void updateToggleState()
        {
            _rotationToggle.value = PieceRotation.IsRotationEnabled;
            _rotationOn.enabled = _rotationToggle.value;
            _rotationOff.enabled = !_rotationToggle.value;
        }

        private void onRotationToggleClick(GameObject sender)
        {
            PieceRotation.IsRotationEnabled = _rotationToggle.value;
            updateToggleState();
			UpdateModes();
        }

		public void UpdateModes()
		{
			if (!_isInit)
				return;

			_modeTogglesHolder.UpdateStateSaves();
			updateDifficulty(GameState.Mode);
		}

		public void Dispose()
		{
			UnsubscribeListener();
			_modeTogglesHolder.Dispose();
		}

		private void updateDifficulty(int mode)
		{
			// Nothing to update until a picture has been used.
			if (GameState.LastUsedPicture == null)
				return;

			// The done label shows only when neither reward place is active.
			DoneLabel.gameObject.SetActive(!coinsRewardPlace.activeSelf && !piggyRewardPlace.activeSelf);
		}
	}
}
