/*
 * Drives the difficulty button: its progress fill, its piece-count label, a sliding panel of mode
 * toggles and a rotation on/off toggle. Init sets up the mode toggles and marks itself
 * initialised, so UpdateModes does nothing before it. Clicking the rotation button writes the
 * toggle into the global rotation flag and then reloads saved progress, because saves are looked
 * up per mode and rotation setting. The static DifficultyInfoUpdater event refreshes the fill and
 * label whenever a mode is chosen.
 */
using Assets.Scripts.Shared.Engine.UI.Controls;
using static Assets.Scripts.Shared.Engine.UI.Conditions.ViewConditions;
using static Assets.Scripts.Shared.Engine.UI.Conditions.ViewConditions.TutorialConditions;
using PuzzleGame.Game.Piece;
using UnityEngine;

namespace Game.UI
{
	public class DifficultyButtonControl : ClickableControl
	{
		[SerializeField]
		private GameObject _rotationButton;
        [SerializeField]
        private UIToggle _rotationToggle;
        [SerializeField]
        private UISprite _rotationOn;
        [SerializeField]
        private UISprite _rotationOff;
        
		private TweenPosition _tweenPosition;
		private ModeTogglesHolder _modeTogglesHolder;
		private bool _isInit;
		private const float TweenSpeed = .3f;

		public UILabel labelDifficulty;
		public UISprite progressSprite;
        
		public override void Init()
		{
			base.Init();

            // Greys out the "off" sprite.
            _rotationOff.color = new Color32(77, 77, 77, 255);

            _tweenPosition = GetComponentInChildren<TweenPosition>();
			_tweenPosition.duration = TweenSpeed;

			_modeTogglesHolder = GetComponentInChildren<ModeTogglesHolder>();
			_modeTogglesHolder.Init();
            // Setting this before UpdateMode lets the holder's broadcast coroutine stop waiting
            // once it runs.
            _modeTogglesHolder.isPackagesBuilded = true;
            _modeTogglesHolder.UpdateMode();
            
            updateToggleState();

			// Set only after setup, so UpdateModes called earlier does nothing.
			_isInit = true;

			var tutLess3Conditions = new TutorialLess4();

			// When the tutorial condition is not satisfied, the toggle panel starts moved.
			if(!tutLess3Conditions.IsSatisfied)
				moveToggleHolder();
		}

		public override void SubscribeListener()
		{
			ModeTogglesHolder.DifficultyInfoUpdater += updateDifficulty;
			// Assigns, not adds, the click handler, so it replaces any earlier handler on that
			// button.
			UIEventListener.Get(_rotationButton).onClick = onRotationToggleClick;
			base.SubscribeListener();
		}

		public override void UnsubscribeListener()
		{
            UIEventListener.Get(_rotationButton).onClick = null;
            ModeTogglesHolder.DifficultyInfoUpdater -= updateDifficulty;
			base.UnsubscribeListener();
		}

        private void updateToggleState()
        {
            _rotationToggle.value = PieceRotation.IsRotationEnabled;
            // Shows exactly one of the on and off sprites.
            _rotationOn.enabled = _rotationToggle.value;
            _rotationOff.enabled = !_rotationToggle.value;
        }

        private void onRotationToggleClick(GameObject sender)
        {
            // Reads the toggle after the click has flipped it, making the toggle the source for
            // the global flag.
            PieceRotation.IsRotationEnabled = _rotationToggle.value;
            updateToggleState();
            // Reloads each mode's saved progress for the new rotation setting and redraws the
            // fill.
            UpdateModes();
        }

		public void UpdateModes()
		{
			if(!_isInit)
				return;
			
			_modeTogglesHolder.UpdateStateSaves();
			updateDifficulty(GameState.Mode);
		}

		public override void Dispose()
		{
			UnsubscribeListener();
			_modeTogglesHolder.Dispose();
			base.Dispose();
		}

		private void moveToggleHolder()
		{
			// Toggle reverses the panel tween, so repeated calls slide the panel out and back.
			if(_tweenPosition.tweenFactor >= 0)
				_tweenPosition.Toggle();
		}

		protected override void clickCallback(GameObject sender)
		{
			moveToggleHolder();
            updateToggleState();

			base.clickCallback(sender);
		}

		private void updateDifficulty(int mode)
		{
			// The holder indexes its toggle array by mode, so mode must be a valid index there.
			float progress = _modeTogglesHolder.GetModeProgress(mode);
			progressSprite.fillAmount = progress;
			labelDifficulty.text = GameState.GetPiecesCount(mode).TotalCount.ToString();
		}
	}
}
