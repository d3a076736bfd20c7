/*
 * Lets the player choose the difficulty mode, piece rotation and whether pieces start in the tray,
 * then starts a puzzle for one Picture. SelectorDifficultyView is the prefab component. The
 * controller builds it, shows a bottom banner ad while it exists and initialises the
 * ModeTogglesHolder section. On construction, the toggles are set from GameState.Mode,
 * PieceRotation and Constants.PieceInTrayOnStart; clicks write those globals back. The Do Puzzle
 * button starts the game and tells GameManager whether the picture is new or already started.
 * Closing fades the view out and pops it when the fade ends.
 */
using DLC;
using DLC.Localization;
using PuzzleGame.Game.Piece;
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;
using Ads;

namespace Game.UI
{
	public class SelectorDifficultyView : ViewBase
	{
		public TweenAlpha viewTweenAlpha;
		public GameObject BtnDoPuzzle;
		public GameObject BtnOverlay;
		public UIToggle BtnOnRotation;
		public UIToggle BtnOffRotation;
		public GameObject BtnClose;
        public UIToggle useTrayToggle;
        public UIToggle disableUseTrayToggle;

        // --- Rewards ---
        public UILabel LabelMoneyReward;   			// Money
		public UILabel LabelPiggyReward;   			// Moneybox
		public UILabel LabelMagickReward;  			// MagicBox

		public ModeTogglesHolder DifficultySection;	// Mode Selector
	}

	public class SelectorDifficultyViewController : ViewControllerBase
	{
		private SelectorDifficultyView _difficultyView;
		/// <summary>
		/// The Picture these choices apply to; its status decides whether starting means a new game
		/// or a continued one.
		/// </summary>
		Picture _pic;

		public SelectorDifficultyViewController(Picture pic) : base(typeof(SelectorDifficultyViewController))
		{
			_pic = pic;
			viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.SELECTOR_DIFFICULTY_VIEW));
			_difficultyView = viewObject.GetComponent<SelectorDifficultyView>();
		}
		public override void OnViewCreation()
		{
			base.OnViewCreation();

			// Paired with HideBanner and DisposeBanners in DisposeView.
			Ads.AdsManager.ShowAdMobBanner(Ads.Banners.BannerPosition.Bottom);

			_difficultyView.DifficultySection.Init();
			_difficultyView.DifficultySection.isPackagesBuilded = true;
		}

		public override void HandleBackAction()
		{
			PopView();
		}

		public override void OnViewConstructed()
		{
			base.OnViewConstructed();

			_difficultyView.viewTweenAlpha.PlayForward();

			_difficultyView.DifficultySection.UpdateMode();
			UpdateModes();
			UpdateRotationToggles();
            SetPieceInTrayToggleState();
		}

        private void SetPieceInTrayToggleState()
        {
            // Stores the computed default globally before reflecting it in the toggles, so the
            // value is set even if neither tray toggle is clicked.
            Constants.PieceInTrayOnStart = getPieceInTrayState();

            if (Constants.PieceInTrayOnStart)
            {
                _difficultyView.useTrayToggle.Set(true, true);
            }
            else
            {
                _difficultyView.disableUseTrayToggle.Set(true, true);
            }
        }

        private bool getPieceInTrayState()
        {
            // Resuming a started picture keeps the stored tray choice. For a new game, smartphones
            // always start with pieces in the tray, and other devices do so only for modes below
            // 5. For example, a new game in mode 6 on a non-smartphone gives false.
            bool isStartingNewGameFlag = isStartingNewGame(GameState.Mode, PieceRotation.IsRotationEnabled);

            if (!isStartingNewGameFlag)
            {
                return Constants.PieceInTrayOnStart;
            }

            if (ScreenSizeHelper.isSmartphone())
            {
                return true;
            }

            if (GameState.Mode >= 5)
            {
                return false;
            }

            return true;
        }

		public override void DisposeView()
		{
			_difficultyView.DifficultySection.Dispose();
			_difficultyView.viewTweenAlpha.onFinished.Clear();
			AdsManager.HideBanner();
			AdsManager.DisposeBanners();
			base.DisposeView();
		}

		public override void PrepareViewBeforeShow()
		{
			base.PrepareViewBeforeShow();

			// The subscription and click handlers set here are cleared in PrepareViewBeforeHide.
			ModeTogglesHolder.DifficultyInfoUpdater += UpdateReward;
			UIEventListener.Get(_difficultyView.BtnOverlay).onClick = OnBtnOverlayClick;
			UIEventListener.Get(_difficultyView.BtnDoPuzzle).onClick = OnBtnDoPuzzleClick;
			UIEventListener.Get(_difficultyView.BtnOnRotation.gameObject).onClick = OnBtnOnRotation;
			UIEventListener.Get(_difficultyView.BtnOffRotation.gameObject).onClick = OnBtnOffRotation;
			UIEventListener.Get(_difficultyView.BtnClose).onClick = OnBtnOverlayClick;

            UIEventListener.Get(_difficultyView.useTrayToggle.gameObject).onClick = OnBtnEnableTrayClicked;
            UIEventListener.Get(_difficultyView.disableUseTrayToggle.gameObject).onClick = OnBtnDisableTrayClicked;

		}

		public override void PrepareViewBeforeHide()
		{
			base.PrepareViewBeforeHide();

			ModeTogglesHolder.DifficultyInfoUpdater -= UpdateReward;
			UIEventListener.Get(_difficultyView.BtnOverlay).onClick = null;
			UIEventListener.Get(_difficultyView.BtnDoPuzzle).onClick = null;
			UIEventListener.Get(_difficultyView.BtnOnRotation.gameObject).onClick = null;
			UIEventListener.Get(_difficultyView.BtnOffRotation.gameObject).onClick = null;
			UIEventListener.Get(_difficultyView.useTrayToggle.gameObject).onClick = null;
            UIEventListener.Get(_difficultyView.disableUseTrayToggle.gameObject).onClick = null;
            UIEventListener.Get(_difficultyView.BtnClose).onClick = null;
		}

		private void OnBtnOverlayClick(GameObject sender)
		{
			HandleBackAction();
		}

		private void OnBtnDoPuzzleClick(GameObject sender)
		{
			PictureOfTheDayGame.PictureOfTheDayGameManager.Instance.PuzzleStart();
			// PuzzleStart is notified before the game starts; StartGame receives true unless the
			// picture is in STARTED state for the current mode and rotation.
			GameManager.StartGame(isStartingNewGame(GameState.Mode, PieceRotation.IsRotationEnabled));
		}

		private bool isStartingNewGame(int mode, bool isRotating)
		{
			// The status is looked up for the current GameState.Mode and rotation setting; only
			// STARTED counts as an existing game, and any other status starts a new one.
			PictureStatusState picState = _pic.GetStatus(GameState.Mode, PieceRotation.IsRotationEnabled);
			if(picState == PictureStatusState.STARTED) return false;

			return true;
		}

		private void OnBtnOffRotation(GameObject sender)
		{
			SetRotation(false);
		}

		private void OnBtnOnRotation(GameObject sender)
		{
			SetRotation(true);
		}

		private void OnBtnEnableTrayClicked(GameObject go)
		{
			Constants.PieceInTrayOnStart = true;
		}

		private void OnBtnDisableTrayClicked(GameObject go)
		{
			Constants.PieceInTrayOnStart = false;
		}

		private void SetRotation(bool isEnable)
		{
			PieceRotation.IsRotationEnabled = isEnable;
			// Picture status depends on the rotation setting, so the save states shown by the mode
			// toggles are refreshed.
			UpdateModes();
		}

		private void UpdateModes()
		{
			_difficultyView.DifficultySection.UpdateStateSaves();
			UpdateReward(GameState.Mode);
		}

		private void UpdateReward(int mode)
		{
		}

		private int MinValue(int value)
		{
			return ClampValue(Mathf.CeilToInt(value - value * 0.2f));
		}

		private int MaxValue(int value)
		{
			return ClampValue(Mathf.CeilToInt(value + value * 0.2f));
		}

		private int ClampValue(int value)
		{
			if (value <= 0)
				return 1;

			return value;
		}

		private void ClampMaxMin(ref int min, ref int max)
		{
			if (min == max)
				max++;

			if (min > max)
				min = min + 2;
		}

		private void UpdateRotationToggles()
		{
			UnityEngine.Debug.Log("PieceRotation.IsRotationEnabled = " + PieceRotation.IsRotationEnabled);
			// Only the toggle that matches the stored setting is switched on.
			if (PieceRotation.IsRotationEnabled)
			{
				_difficultyView.BtnOnRotation.value = true;
			}
			else
			{
				_difficultyView.BtnOffRotation.value = true;
			}
		}


		protected override void PopView()
		{
			// Guard so the overlay, close button and back key cannot start the fade-out twice.
			if(PopViewCalled) return;

			base.PopView();
			// The callback is added rather than replaced; DisposeView clears the list, so the
			// callback does not outlive the view.
			_difficultyView.viewTweenAlpha.onFinished.Add(new EventDelegate(onTweenFinished));
			_difficultyView.viewTweenAlpha.PlayReverse();
		}

		private void onTweenFinished()
		{
			NavigationController.PopViewController();
		}
	}
}
