/*
 * Builds and drives the settings popup. SettingsView is the prefab component that holds inspector
 * references. SettingsViewController instantiates that prefab under the UI root, wires its buttons
 * and toggles in PrepareViewBeforeShow and unwires them in PrepareViewBeforeHide. Toggle changes
 * write straight to MusicPlayer and Constants, the language buttons step through the supported
 * cultures, and the player buttons drive MusicPlayer. When the view is opened from the game scene,
 * the game-only regions are shown and restart and share go through a GameMenuManager. PopView
 * fades the view out, and only after the fade does the view leave the navigation stack and let
 * GameMenuManager run a pending share.
 */
using Game.UI;
using UnityEngine;
using SmartLocalization;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;

using DLC;
using DLC.Localization;
using Utils;
using System;


namespace Game.UI
{
	/// <summary>
	/// Component on the settings prefab; its public fields are assigned in the Unity inspector and
	/// read or switched on and off by SettingsViewController.
	/// </summary>
	public class SettingsView : ViewBase
	{
		[Header("SettingsViewCore")]
		public UIWidget viewHolder;
		public TweenAlpha viewTweenAlpha;
		public LocalizedText headerTranslation;

		public UITable contentTable;

		[Header("Language")]
		public UILabel labelCurrentLangName;

		public GameObject btnPrevLang;
		public GameObject btnNextLang;

		[Header("Sounds")]
		public UIToggle soundToggle;
		public UIToggle musicToggle;

		[Header("Player")]
		public GameObject btnShowPlaylist;
		public GameObject playerRegion;
		public GameObject btnStopPlayer;
		public GameObject btnPlayNextTrack;
		public GameObject btnPlayPrevTrack;
		public UIWidget nativeIosMediaPickerViewContoller;
		public UISprite stopBtnSprite;
		public UISprite playBtnSprite;
		public LocalizedText playlistTranslation;

		[Header("Pieces")]
		public UIToggle stickingPieceToggle;

		public GameObject overlay;
		public GameObject closeButton;

		[Header("Game")]
		public UIToggle trackballToggle;
		public UISprite androidShareIcon;
		public UISprite iosShareIcon;

		public GameObject backgroundRegion;
		public GameObject stickingPieceRegion;
		public GameObject trackBallRegion;
		public GameObject buttonsRegion;

		public GameObject gameField;
		public GameObject btnRestartGame;
		public GameObject btnShare;
		public GameObject btnOpenBackgroundMenu;
		public UILabel puzzlesCountLabel;

		public GameObject rotationOnField;
		public GameObject rotationOffField;
		public GameObject BackgroundsOverlay;
		public BackgroundView background;
		public UILabel backgroundLabel;
	}

	public class SettingsViewController : ViewControllerBase
	{
		/// <summary>
		/// Static hook that lets other code ask an open settings view to refresh its play/stop
		/// sprites and playlist label; this view attaches its handler in PrepareViewBeforeShow and
		/// removes it in PrepareViewBeforeHide.
		/// </summary>
		public static Action UpdateMusicSectionSettingStateAction = null;

        /// <summary>
        /// Raised after the sticking toggle writes Constants.EnablePuzzleStiking; it is null when
        /// nothing listens, which is why it is called through CallActionIfNotNull.
        /// </summary>
        public static Action OnStickingUpdate;

        private LanguageManager _languageManager;
		/// <summary>
		/// Supported cultures with a movable cursor; the previous and next language buttons step
		/// this cursor, and its position decides which of those buttons is disabled.
		/// </summary>
		private NavigationList<SmartCultureInfo> _availableLanguages;

		private GameMenuManager gameMenuManager;

		/// <summary>
		/// Vertical padding given to contentTable when the game-only regions are shown.
		/// </summary>
		const int gameContentTablePadding = 9;

		SettingsView settingsView;

		public SettingsViewController() : base(typeof(SettingsViewController))
		{
			// Created before the prefab, so GameActive reflects the scene that is active when this
			// settings view is built.
			gameMenuManager = new GameMenuManager();
			viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.SETTINGS_VIEW));
			settingsView = viewObject.GetComponent<SettingsView>();
		}

		public override void OnViewCreation()
		{
			base.OnViewCreation();

			_languageManager = LanguageManager.Instance;
			_availableLanguages = new NavigationList<SmartCultureInfo>(_languageManager.GetSupportedLanguages());
			// Points the cursor at the culture loaded now, so the first next or previous click
			// moves one step away from it.
			_availableLanguages.CurrnetIndex = _availableLanguages.IndexOf(LanguageManager.Instance.CurrentlyLoadedCulture);
		}

		public override void OnViewConstructed()
		{
			base.OnViewConstructed();
			// Inside a running game the header reads as a pause screen; elsewhere it shows the
			// plain settings title.
			settingsView.headerTranslation.UpdateLocalization(gameMenuManager.GameActive ? "HeaderGamePaused" : "SettingsView.SettingsHeader");
			UpdateGameMenuVisibility();
		}

		public override void PrepareViewBeforeShow()
		{
			base.PrepareViewBeforeShow();

			// Every subscription and click handler set here is undone in PrepareViewBeforeHide;
			// they must stay paired, or a hidden view would keep reacting to music and language
			// changes.
			UpdateMusicSectionSettingStateAction += UpdateMusicSectionState;
			_languageManager.OnChangeLanguage += UpdateLanguagesTogglesState;

			UIEventListener.Get(settingsView.BackgroundsOverlay).onClick = OnShowBgButtonClick;
			UIEventListener.Get(settingsView.btnOpenBackgroundMenu).onClick = OnShowBgButtonClick;

			UIEventListener.Get(settingsView.closeButton).onClick = OnOverlayClick;

			UIEventListener.Get(settingsView.btnPlayNextTrack).onClick = OnNextSongClick;
			UIEventListener.Get(settingsView.btnPlayPrevTrack).onClick = OnPrevSongClick;
			UIEventListener.Get(settingsView.btnStopPlayer).onClick = OnStopBtnClick;
			UIEventListener.Get(settingsView.btnShowPlaylist).onClick = OnShowMediaLibraryClick;

			UIEventListener.Get(settingsView.overlay).onClick = OnOverlayClick;
			UIEventListener.Get(settingsView.btnShare).onClick = OnShareImageButtonClick;
			UIEventListener.Get(settingsView.btnRestartGame).onClick = OnBtnRestartClick;

			UIEventListener.Get(settingsView.btnNextLang).onClick = OnBtnNextLangClick;
			UIEventListener.Get(settingsView.btnPrevLang).onClick = OnBtnPrevLangClick;

			// Toggle values are inverted: a checked toggle means the feature is off, so each
			// handler passes the negation as the enabled flag.
			settingsView.musicToggle.onChange.Add(new EventDelegate(() => OnMusicChange(!settingsView.musicToggle.value)));
			settingsView.soundToggle.onChange.Add(new EventDelegate(()=> OnSoundChange(!settingsView.soundToggle.value)));

			// The sticking setting is written globally first, so listeners on OnStickingUpdate
			// read the new value.
			settingsView.stickingPieceToggle.onChange.Add(new EventDelegate(()=> { 
                Constants.EnablePuzzleStiking = !settingsView.stickingPieceToggle.value;
                OnStickingUpdate.CallActionIfNotNull();
			}));
			settingsView.trackballToggle.onChange.Add(new EventDelegate(() => { 
				// The controls flag is applied to the game camera at once, so the trackball change
				// takes effect immediately.
				Constants.ContolsIsActive = !settingsView.trackballToggle.value;
                Puzzle.Instance.GameCameraController.SetActiveControls(Constants.ContolsIsActive);
			}));
			// The handlers are already attached at this point. Each handler stores the inverse of
			// its toggle, and this call writes the inverse of each stored setting, so any handler
			// run triggered by these writes stores the same values back.
			UpdateTogglesState();

			UpdateMusicSectionLabels();
			UpdateMusicSectionState();
			// Called with no argument here; the optional parameter lets the same method serve both
			// as a direct call and as the OnChangeLanguage handler.
			UpdateLanguagesTogglesState();
		}

		public override void ShowView()
		{
			base.ShowView();
			// Fade-in; PopView plays the same tween in reverse for the fade-out.
			settingsView.viewTweenAlpha.PlayForward();
		}

		public override void HandleBackAction()
		{
			base.HandleBackAction();
			PopView();
		}

		private void UpdateGameMenuVisibility()
		{
			// Outside the game scene nothing is switched on here, so the regions keep the state
			// the prefab gives them and only the layout refresh below runs.
			if (gameMenuManager.GameActive)
			{
				settingsView.viewHolder.transform.localPosition = Vector3.zero;
				bool isRotationEnable = PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled;
				GameFieldSize fieldSize = GameState.GetGameFieldSize(GameState.Mode);
				settingsView.gameField.SetActive(gameMenuManager.GameActive);
				// Shows the total piece count for the field size of the current mode.
				settingsView.puzzlesCountLabel.text = fieldSize.TotalCount.ToString();

				// Exactly one of the two rotation fields is active, matching the current rotation
				// setting.
				settingsView.rotationOffField.SetActive(!isRotationEnable);
				settingsView.rotationOnField.SetActive(isRotationEnable);

				settingsView.backgroundLabel.text = BackgroundManager.CurrentBackground.Name;



                // The share icon choice is fixed here: the Android icon is shown and the iOS icon
                // hidden.
                settingsView.androidShareIcon.gameObject.SetActive(true);
				settingsView.iosShareIcon.gameObject.SetActive(false);

				settingsView.contentTable.padding.y = gameContentTablePadding;

				settingsView.backgroundRegion.SetActive(true);
				settingsView.buttonsRegion.SetActive(true);
				settingsView.trackBallRegion.SetActive(true);
				settingsView.stickingPieceRegion.SetActive(true);
				// The music player region is hidden while a game is active, leaving the space to
				// the game-specific regions.
				settingsView.playerRegion.SetActive(false);
			}

			// Runs in every case, so the table and anchors are recomputed after regions change
			// visibility.
			settingsView.contentTable.Reposition();
			settingsView.viewHolder.ResetAndUpdateAnchors();
			settingsView.nativeIosMediaPickerViewContoller.ResetAndUpdateAnchors();
		}

		public override void PrepareViewBeforeHide()
		{
			base.PrepareViewBeforeHide();
			// Clearing these lists removes the lambdas added in PrepareViewBeforeShow; without
			// this, a second show would add another copy of each handler and run it twice per
			// change.
			settingsView.musicToggle.onChange.Clear();
			settingsView.soundToggle.onChange.Clear();

			settingsView.stickingPieceToggle.onChange.Clear();
			settingsView.trackballToggle.onChange.Clear();

			UpdateMusicSectionSettingStateAction -= UpdateMusicSectionState;
			_languageManager.OnChangeLanguage -= UpdateLanguagesTogglesState;

			UIEventListener.Get(settingsView.BackgroundsOverlay).onClick = null;
			UIEventListener.Get(settingsView.btnOpenBackgroundMenu).onClick = null;

			UIEventListener.Get(settingsView.closeButton).onClick = null;
			UIEventListener.Get(settingsView.overlay).onClick = null;
			UIEventListener.Get(settingsView.btnShare).onClick = null;
			UIEventListener.Get(settingsView.btnRestartGame).onClick = null;

			UIEventListener.Get(settingsView.btnNextLang).onClick = null;
			UIEventListener.Get(settingsView.btnPrevLang).onClick = null;

			UIEventListener.Get(settingsView.btnPlayNextTrack).onClick = null;
			UIEventListener.Get(settingsView.btnPlayPrevTrack).onClick = null;
			UIEventListener.Get(settingsView.btnStopPlayer).onClick = null;
			UIEventListener.Get(settingsView.btnShowPlaylist).onClick = null;
		}

		private void OnOverlayClick(GameObject go)
		{
			PopView();
		}

		protected override void PopView()
		{
			// Overlay, close button, back key and share can all reach this method; the guard stops
			// a second call from restarting the reverse fade.
			if(PopViewCalled) return;

			base.PopView();
			// The navigation pop and the GameMenuManager close step wait for the fade-out to
			// finish through onTweenFinished.
			settingsView.viewTweenAlpha.SetOnFinished(new EventDelegate(onTweenFinished));
			settingsView.viewTweenAlpha.PlayReverse();
		}

		public override void DisposeView()
		{
			// Drops the finish callback, so a tween ending after disposal does not call back into
			// this controller.
			settingsView.viewTweenAlpha.onFinished.Clear();
			base.DisposeView();
		}

		private void OnBtnNextLangClick(GameObject go)
		{
			// MoveNext advances the cursor and returns the new culture; its language code becomes
			// the current language, and ChangeSystemLanguage applies it.
			DLC.Localization.SmartLocalizationManager.CurrentLanguage = _availableLanguages.MoveNext.languageCode;
			DLC.Localization.SmartLocalizationManager.ChangeSystemLanguage();
		}

		private void OnBtnPrevLangClick(GameObject go)
		{
			DLC.Localization.SmartLocalizationManager.CurrentLanguage = _availableLanguages.MovePrevious.languageCode;
			DLC.Localization.SmartLocalizationManager.ChangeSystemLanguage();
		}

		private void updateLangButtonState(GameObject go, SmartCultureInfo info)
		{
			UIButtonColor btnColor = go.GetComponent<UIButtonColor>();
			// A button is greyed out when the cursor already sits on the end it leads to. For
			// example, with three languages and the cursor on the first, previous is disabled and
			// next stays enabled.
			if (_availableLanguages.Current == info)
			{
				btnColor.isEnabled = false;
				btnColor.SetState(UIButtonColor.State.Disabled,true);
			}
			else
			{
				btnColor.isEnabled = true;
				btnColor.SetState(UIButtonColor.State.Normal,true);
			}
		}

		private void OnSoundChange(bool useSound)
		{
			// Sets both the volume and the enabled flag: on gives volume 1, off gives 0.
			MusicPlayer.SoundVolume = useSound ? 1 : 0;
			MusicPlayer.isSoundEnabled = useSound;
		}

		private void OnMusicChange(bool useMusic)
		{
			MusicPlayer.SeMusicVolume(useMusic ? 1 : 0);
			MusicPlayer.isMusicEnabled = useMusic;
		}

		private void UpdateLanguagesTogglesState(LanguageManager languageManager=null)
		{
			// Shows the native name of the loaded culture, then disables previous at the first
			// culture and next at the last.
			settingsView.labelCurrentLangName.text = _languageManager.CurrentlyLoadedCulture.nativeName;
			updateLangButtonState(settingsView.btnPrevLang, _availableLanguages.First);
			updateLangButtonState(settingsView.btnNextLang, _availableLanguages.Last);
		}

		private void UpdateTogglesState()
		{
			settingsView.soundToggle.value = !MusicPlayer.isSoundEnabled;
			settingsView.musicToggle.value = !MusicPlayer.isMusicEnabled;

			settingsView.stickingPieceToggle.value = !Constants.EnablePuzzleStiking;
			settingsView.trackballToggle.Set(!Constants.ContolsIsActive,true);
		}

		private void UpdateMusicSectionLabels()
		{
			// While the user's own playlist is playing, the button shows the default-playlist
			// text; otherwise it shows the playlist text.
			settingsView.playlistTranslation.UpdateLocalization(MusicPlayer.Instance.UserPlaylistPlaying ? "DefaultPlaylist_Key" : "PlaylistBtn_Key");
		}

		private void UpdateMusicSectionState()
		{
			// Exactly one of the stop and play sprites is visible: stop while playing, play while
			// stopped.
			settingsView.stopBtnSprite.gameObject.SetActive(!MusicPlayer.Instance.PlayerStopped);
			settingsView.playBtnSprite.gameObject.SetActive(MusicPlayer.Instance.PlayerStopped);
			UpdateMusicSectionLabels();
		}

		private void OnStopBtnClick(GameObject go)
		{
			// One button toggles playback, and the sprites are refreshed afterwards to match.
			if(MusicPlayer.Instance.PlayerStopped)
				MusicPlayer.Instance.Play();
			else
				MusicPlayer.Instance.Stop();
			UpdateMusicSectionState();
		}

		private void OnPrevSongClick(GameObject go)
		{
			MusicPlayer.Instance.Prev();
		}
		
		private void OnNextSongClick(GameObject go)
		{
			MusicPlayer.Instance.Next();
		}

		private void OnShowMediaLibraryClick(GameObject go)
		{
			// When the user playlist is not playing, the media library is requested inside a
			// native rectangle taken from the picker widget; otherwise PlayUserPlaylist is called
			// with playPlaylist false.
			if (!MusicPlayer.Instance.UserPlaylistPlaying)
			{
				Vector2 widgetSize = UIManager.WidgetSizeInScreenSpace(settingsView.nativeIosMediaPickerViewContoller);
				Vector3[] widgetCorners = UIManager.WidgetCornersInScreenSpace(settingsView.nativeIosMediaPickerViewContoller);
				
				// Rectangle passed to native code: x and y of the widget's second screen-space
				// corner, then the widget's width and height.
				float[] nativeRectFrameArray = new float[]
				{
					widgetCorners[1].x,
					widgetCorners[1].y,
					widgetSize.x,
					widgetSize.y
				};

				// The first callback opens the media library with that rectangle; the second shows
				// the player popup instead.
				PermissionListener.RequestAndroidPermission(PermissionListener.ANDROID_PERMISSION_TYPES.EXTERNAL_STORAGE_PERMISSION,
				() =>
				{
					MusicPlayer.Instance.ShowMediaLibrary(nativeRectFrameArray);
				},
				() =>
				{
					StandardPopUp.ShowPlayerPopup();
				});
            }
            else
			{
				MusicPlayer.Instance.PlayUserPlaylist(playPlaylist: false);
			}
			// This refresh runs as soon as the request call returns, not from inside either
			// callback.
			UpdateMusicSectionState();
		}

		private void OnBtnRestartClick(GameObject go)
		{
			gameMenuManager.RestartGame();
		}

		private void OnShareImageButtonClick(GameObject go)
		{
			// Sharing is only flagged here. The share itself runs after the fade-out, in
			// GameMenuManager.OnCloseView, and only when the game scene was active.
			gameMenuManager.ShareImage = true;
			PopView();
		}

		private void onTweenFinished()
		{
			// Pops navigation first, then lets GameMenuManager run a pending share.
			NavigationController.PopViewController();
			gameMenuManager.OnCloseView();
		}

		private void OnShowBgButtonClick(GameObject go)
		{
			settingsView.backgroundLabel.text = BackgroundManager.CurrentBackground.Name;
			// Opens or closes the background picker and refreshes the current background name
			// shown for it.
			settingsView.background.gameObject.SetActive(!settingsView.background.isActiveAndEnabled);
		}
	}
}
