/*
 * Boots the menu. Awake adds a UIManager to this object, then either waits for a content fetch or
 * calls TriggerMenu at once. TriggerMenu clears the navigation stack and pushes a single
 * MainController, and the static _mainController blocks a second build until Dispose clears it.
 * Once the controller reports it is built, a pending package popup and the nickname popup are
 * shown. StartGame, PauseGame and ResumeGame are static entry points for loading the game scene
 * and pausing or resuming the play timer.
 */
using UnityEngine;

using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Statistics;
using Assets.Scripts.Shared;
using DLC;
using Utils;
using PuzzleGame.Game.Piece;

namespace Game.UI
{
	public class GameManager : MonoBehaviour
	{
		static UIManager _uiManager;

		static MainController _mainController;

		void Awake()
		{
			InitUIManager();

			// With no network, or with content that is neither fetching nor expired, the menu is
			// built at once; otherwise onContentFetched builds it.
			if (InternetStatus.IsAnyNetworkAvailable)
			{
				if (ContentLoader.IsFetching)
				{
					ContentLoader.OnFetchCompleted += onContentFetched;
				}
				else if (ContentLoader.IsExpired)
				{
					ContentLoader.OnFetchCompleted += onContentFetched;
					// The handler is attached before Fetch starts, so a completion raised during
					// the call is still caught.
					ContentLoader.Fetch(true);
				}
				else
				{
					TriggerMenu();
				}
			}
			else
			{
				TriggerMenu();
			}
		}

		/// <summary>
		/// Builds the menu whether or not the download succeeded, and unsubscribes first so later
		/// fetches don't trigger it.
		/// </summary>
		private void onContentFetched(bool isDownloaded)
		{
			ContentLoader.OnFetchCompleted -= onContentFetched;
			TriggerMenu();
		}

		public static void TriggerMenu()
		{
			Debug.Log("!!!!!!!!!!!!!!!!!  Ns j[etk xnjkm&");
			
			// Non-null means the menu was already built, so a repeat call is logged and ignored.
			if (_mainController != null)
			{
				Debug.LogError("TriggerMenu уже вызывалсь");
				return;
			}
 
			GameState.ResetPieciesLimit();
			NavigationController.PopToRootController();
			showMenu();
		}

		private static void showClaimGameReward()
		{
		}

		private static void showMenu()
		{
			new MyImagesGallery().CreateMyImagesPackage();
			_mainController = new MainController(getPictureSet(), GameState.LastUsedPictureIndex);
			
			_mainController.OnBuilded += onMainMenuBuilded;
			
			NavigationController.PushViewController(_mainController);
			Debug.Log("CALLED BUILDID MENu");
		}

		private static void onMainMenuBuilded()
		{
			processGameMessages();
			PopUpNickNameViewController.ShowPopUp();
		}

		private static PictureSet getPictureSet()
		{
			PictureSet pictureSet = Content.GetPictureSet(GameState.LastPictureSetAlias);
			
			// An alias that no longer resolves is replaced by a fixed default and saved; if that
			// set is missing too, null is returned.
			if (pictureSet == null)
			{
				GameState.LastPictureSetAlias = "CatClones";
				pictureSet = Content.GetPictureSet("CatClones");
			}
			
			Debug.Log("PICTRE SET = " + GameState.LastPictureSetAlias);
			Debug.Log("PICTRE SET = " + GameState.LastPictureSetAlias);
			Debug.Log("PICTURE SET EXISTS = " + Content.Instance.PictureSets.ContainsKey("CatClones"));
			
			return pictureSet;
		}

		public static void StartGame(bool startedNewGame)
		{
			UIManager.ShowLoadingView();
			
			GameState.IsLastGameFinished = false;
			SettingsManager.SetInt(SettingsManager.lastUsedMode, GameState.Mode);
			
			GameState.ShowSpecialEventView = (GameState.LastUsedPicture.PictureSet.PictureSetType == PictureSetType.SPECIAL_EVENT);
			GameState.isStartedNewGame = startedNewGame;
			
			if (startedNewGame)
			{
				SaveGameManager.Reset(PieceRotation.IsRotationEnabled);
			}
			
			NavigationController.PopToRootController();
			
			var op = Assets.Scripts.Shared.SceneManager.LoadSceneAsync("game");
			UIManager.StartShowingAsyncOperationProgress(op);
		}

		public static void PauseGame() { 
			Statistics.TimerPaused();
		}
		public static void ResumeGame() 
		{
			Statistics.TimerResume();
			
			// The timer always resumes, but a view is popped only when the pause controller is on
			// top.
			if (NavigationController.TopViewController is GamePausedViewController)
			{
				NavigationController.TopViewController.MarkViewAsQuickPopped();
				
				NavigationController.PopViewController();
			}
		}

		private static void processGameMessages()
		{
			// Skipped when returning from the game scene; the stored code is cleared before the
			// popup, so it appears once.
			if (Content.Instance != null && !Assets.Scripts.Shared.SceneManager.IsReturnFromGameScene)
			{
				PictureSet viewedPictureSet = Content.GetPictureSet(SettingsManager.GetString("last_clicked_package_code", string.Empty));

				if (viewedPictureSet != null && viewedPictureSet.PackageOpened)
				{
					SettingsManager.SetString("last_clicked_package_code", string.Empty);
					StandardPopUp.ShowDownloadPackagePopup(viewedPictureSet.TranslatedName);
					return;
				}
			}
		}

		void InitUIManager()
		{
			_uiManager = gameObject.AddComponent<UIManager>();
			_uiManager.Init();
		}

        public static void Dispose()
        {
            _mainController = null;

            // Core                       
            _uiManager.Dispose();
            _uiManager = null;

            IOTDCoversLoader.Dispose();
            GCCollector.DisposeAtlas("Menu");
        }
	}
}
