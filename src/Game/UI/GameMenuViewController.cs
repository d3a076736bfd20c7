/*
 * Drives the slide-out in-game menu of the puzzle screen. The constructor adds the menu prefab
 * under the UI root. PrepareViewBeforeShow wires the open button, the overlay and the menu
 * buttons, and PrepareViewBeforeHide unwires them and clears the tween callbacks. Opening pauses
 * the statistics timer, slides the menu in, shows the overlay and hides the other controls. Any
 * press, drag or click on the overlay slides it back, resumes the timer and closes the tray after
 * a delay. Button visibility follows the big-field setting, whether pieces remain in the tray and
 * whether corner pieces are available.
 */
using System;
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Statistics;
using Game.UI.GameControls.HideableControls;
using PictureOfTheDayGame;
using SmartLocalization;
using UnityEngine;

namespace Game.UI
{
	public class GameMenuViewController : ViewControllerBase
	{
		#region Fields

		private GameMenuView  _gameMenuView;
		private GameObject    _btnOpenMenu;

		private IHideableControlManager _hideableControls;
		#endregion

		#region Properties
		public bool isMenuOpened
		{
			// Counts as open whenever the tween factor is above 0, including partway through a
			// slide.
			get { return _gameMenuView.tweenPosition.tweenFactor > 0; }
		}
		#endregion

		public GameMenuViewController(GameObject btnOpenMenu, IHideableControlManager controlsManager) : base(typeof(GameMenuViewController))
		{
			_btnOpenMenu      = btnOpenMenu;
			_hideableControls = controlsManager;

			viewObject    = NGUITools.AddChild (m_uiRoot.gameObject, PrefabsManager.LoadPrefab (PrefabsManager.PREFABS_FEATURES.GAME_MENU));

			_gameMenuView = viewObject.GetComponent<GameMenuView>();
		}

		#region MonoBehaviour

		public override void OnViewCreation()
		{
			base.OnViewCreation ();
			_gameMenuView.btnPutOutPieces.SetActive(GameState.IsBigFieldEnabled);
			UpdateCornerButtonVisibility();
		}

		public override void HandleBackAction()
		{
			// With both the menu and the tray closed, back opens the tray first. It then toggles
			// the menu: an open menu closes, a closed one opens.
			if (!isMenuOpened && !Puzzle.Instance.btnReduce.IsTrayOpened)
			{
				Puzzle.Instance.btnReduce.OpenTray();
			}
			if (isMenuOpened)
			{
				OnBtnOverlayClick(null);
			}
			else
			{
				OnBtnCollapseClick(null);
			}
		}

		public override void PrepareViewBeforeShow()
		{
			base.PrepareViewBeforeShow();
			subscribeButtons();

			// The overlay matches the menu's current open state.
			_gameMenuView.btnOverlay.SetActive(isMenuOpened);
			_gameMenuView.btnPictures.value = SaveGameManager.state.hintVisible;

			if (!GameState.IsBigFieldEnabled)
			{
				// Without the big field, the to-tray button is left disabled.
				_gameMenuView.btnToTrayPieces.GetComponent<UIButton>().isEnabled = false;
			}
		}

		public override void PrepareViewBeforeHide()
		{
			base.PrepareViewBeforeHide();
			unsubscribeButtons();

			// Drops any finish callbacks left on the slide tween.
			_gameMenuView.tweenPosition.onFinished.Clear();
		}

		public override void DisposeView()
		{
			_btnOpenMenu      = null;
			_hideableControls = null;

			base.DisposeView();
		}
		#endregion

		#region Button Subscription

		private void subscribeButtons()
		{
			UIEventListener.Get(_gameMenuView.btnOverlay).onClick = OnBtnOverlayClick;
			// Press and drag also collapse the menu, so any touch on the overlay closes it.
			UIEventListener.Get(_gameMenuView.btnOverlay).onPress = OnBtnOverlayPressed;
			UIEventListener.Get(_gameMenuView.btnOverlay).onDrag  = OnBtnOverlayDrag;

			UIEventListener.Get(_btnOpenMenu).onClick = OnBtnCollapseClick;

			UIEventListener.Get(_gameMenuView.btnExitToMenu).onClick      = onExitToMenuBtnClick;
			UIEventListener.Get(_gameMenuView.btnOpenSettings).onClick    = onShowSettingsBtnClick;

			UIEventListener.Get(_gameMenuView.btnPutOutPieces).onClick    = OnBtnPutOutPieces;
			UIEventListener.Get(_gameMenuView.btnToTrayPieces).onClick    = OnBtnFindPiecesClick;
			UIEventListener.Get(_gameMenuView.btnPictures.gameObject).onClick    = OnBtnPictureClick;
			UIEventListener.Get(_gameMenuView.btnCornerPieces.gameObject).onClick = OnBtnCornerPiecesClick;
		}

		private void unsubscribeButtons()
		{
			UIEventListener.Get(_gameMenuView.btnOverlay).onClick = null;
			UIEventListener.Get(_gameMenuView.btnOverlay).onPress = null;
			UIEventListener.Get(_gameMenuView.btnOverlay).onDrag  = null;

			UIEventListener.Get(_btnOpenMenu).onClick = null;

			UIEventListener.Get(_gameMenuView.btnExitToMenu).onClick      = null;
			UIEventListener.Get(_gameMenuView.btnOpenSettings).onClick    = null;
			UIEventListener.Get(_gameMenuView.btnPutOutPieces).onClick    = null;
			UIEventListener.Get(_gameMenuView.btnToTrayPieces).onClick    = null;
			UIEventListener.Get(_gameMenuView.btnPictures.gameObject).onClick    = null;
			UIEventListener.Get(_gameMenuView.btnCornerPieces.gameObject).onClick = null;
		}
		#endregion

		#region Button Handlers
		private void OnBtnPutOutPieces(GameObject go)
		{
			// Shows a tip, moves the tray pieces out, closes the tray, refreshes the put-out
			// button and, on the big field, replays the camera intro.
			AssemblePageUIManager.instance.Bubble.ShowBubbleTip(LanguageManager.Instance.GetTextValue("Put_Out_Tip"));
			Puzzle.Instance.PutOutPieces();
			Puzzle.Instance.ChangeStateTray(false);
			UpdatePutOutPiecesVisibility();
			PlayStartGameAnimation();
		}

		private void OnBtnPictureClick(GameObject go)
		{
			// Copies the toggle's current value into the save state, persists it and shows or
			// hides the hint to match.
			SaveGameManager.state.hintVisible = _gameMenuView.btnPictures.value;
			SaveGameManager.Save();
			Puzzle.Instance.hint.ChangeState(SaveGameManager.state.hintVisible);
		}

		private void OnBtnOverlayDrag(GameObject go, Vector2 delta)
		{
			collapseMenu();
		}

		private void OnBtnOverlayPressed(GameObject go, Boolean pressed)
		{
			// Only the press-down collapses the menu; the release does nothing.
			if (pressed)
			{
				collapseMenu();
			}
		}

		private void OnBtnOverlayClick(GameObject go)
		{
			collapseMenu();
		}

		private void OnBtnFindPiecesClick(GameObject go)
		{
			AssemblePageUIManager.instance.Bubble.ShowBubbleTip(LanguageManager.Instance.GetTextValue("To_Tray_Tip"));
			Puzzle.Instance.FindPieces();
			// Unlike putting pieces out, gathering them into the tray also locks the field.
			AssemblePageUIManager.instance.SetFieldLockerState(true);
			UpdatePutOutPiecesVisibility();
			PlayStartGameAnimation();
		}

		private void onShowSettingsBtnClick(GameObject go)
		{
			NavigationController.PushViewControllerPopUp(new SettingsViewController());
		}

		public void onExitToMenuBtnClick(GameObject go)
		{
			// Leaving the puzzle and loading the menu scene run as the tip's callback, not
			// immediately.
			AssemblePageUIManager.instance.Bubble.ShowBubbleTip(LanguageManager.Instance.GetTextValue("Quit_Tip"), new Action(() =>
			{
				Singleton<PictureOfTheDayGameManager>.Instance.ExitFromPuzzle();
				UIManager.LoadMenuScene(true);
			}));
		}

		private void collapseMenu()
		{
			// Ignored while the tween component is active and enabled, so a tap cannot toggle it
			// mid-slide.
			if (!_gameMenuView.tweenPosition.isActiveAndEnabled)
			{
				_gameMenuView.btnOverlay.SetActive(false);
				Statistics.TimerResume();
				_gameMenuView.tweenPosition.Toggle();
				Puzzle.Instance.btnReduce.CloseTrayWithDelay();
			}
		}
		private void OnBtnCollapseClick(GameObject go)
		{
			// Opening also waits until no hideable control is animating.
			if (!_gameMenuView.tweenPosition.isActiveAndEnabled && !_hideableControls.IsAnyAnimating)
			{
				// Visibility is refreshed and the table repositioned before the slide, so the menu
				// opens already laid out.
				_gameMenuView.btnPutOutPieces.SetActive(GameState.IsBigFieldEnabled && Puzzle.Instance.isExistPieceInTray);
				UpdateCornerButtonVisibility();
				_gameMenuView.gameButtonsTable.Reposition();

				// The game timer stands still while the menu is open.
				Statistics.TimerPaused();
				_gameMenuView.tweenPosition.Toggle();

				_gameMenuView.btnOverlay.SetActive(true);

				_hideableControls.HideControls();

				Puzzle.Instance.btnReduce.Stop();
				Puzzle.Instance.powerUpTray.ClosePowerUpTray();
			}
		}

		private void OnBtnCornerPiecesClick(GameObject go)
		{
			// Flips the saved filter flag through PiecesFilter; the icons and the tip then follow
			// the new value.
			PiecesFilter._ToggleBorderFilterState(!SaveGameManager.state.filterEnabled);
			ChangeIconCornerFilter();

			if (SaveGameManager.state.filterEnabled)
			{
				AssemblePageUIManager.instance.Bubble.ShowBubbleTip(LanguageManager.Instance.GetTextValue("Edges_On_Tip"));
			}
			else
			{
				AssemblePageUIManager.instance.Bubble.ShowBubbleTip(LanguageManager.Instance.GetTextValue("Edges_Off_Tip"));
			}

			UpdateCornerButtonVisibility();
		}
		#endregion
		private void UpdateCornerButtonVisibility()
		{
			// The corner button shows only when PiecesFilter reports corner pieces are available;
			// repositioning closes the gap when it hides.
			_gameMenuView.btnCornerPieces.gameObject.SetActive(PiecesFilter.checkAvailabilityCornerPieces());
			_gameMenuView.gameButtonsTable.Reposition();
		}

		private void ChangeIconCornerFilter()
		{
			// The two icons are always in opposite states, driven by the saved filter flag.
			_gameMenuView.iconCornerFilterDisabled.SetActive(SaveGameManager.state.filterEnabled);
			_gameMenuView.iconCornerFilterEnabled.SetActive(!SaveGameManager.state.filterEnabled);
		}

		private void UpdatePutOutPiecesVisibility()
		{
			// Put-out is offered only on the big field while at least one piece remains in the
			// tray.
			_gameMenuView.btnPutOutPieces.SetActive(GameState.IsBigFieldEnabled && Puzzle.Instance.isExistPieceInTray);
			_gameMenuView.gameButtonsTable.Reposition();
		}

		private void PlayStartGameAnimation()
		{
			// Camera reset and intro animation run only on the big field.
			if (GameState.IsBigFieldEnabled)
			{
				Puzzle.Instance.GameCameraController.ResetCamera();
				Puzzle.Instance.GameCameraController.PlayStartAnimation();
			}
		}
	}
}
