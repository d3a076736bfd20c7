/*
 * Sets up the NGUI-based UI and gives static access to it: Init stores the instance, finds the
 * UIRoot, builds the navigation stack with a loading view at its base and starts the background
 * manager. Static helpers route loading-screen calls to that view, open pop-ups and shared photos,
 * convert widget sizes to screen pixels, and return to the menu scene after a pause unless a
 * one-shot block flag stops it.
 */
namespace Game.UI
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Assets.Scripts.Shared.Socialization;
	using UnityEngine;
	using Assets.Scripts.Shared.Engine.UI;
	using Assets.Scripts.Shared;
	using DLC;

	public class UIManager : MonoBehaviour
	{

	public static Action ShowGameLoadingView;

	// Singleton.
	public static UIManager sharedInstance;

	private UIRoot uiRoot;
	private NavigationController navigationController;

	private LoadingViewController _loadingViewController;

	public void Init ()
	{
		HideAndroidSystemUI.DisableNavUI();
		sharedInstance = this;
		
		uiRoot = FindObjectOfType<UIRoot>();
		
		ViewControllerBase.SetUIRoot(uiRoot);
		
		// Инициализируем UINavigationController.
		navigationController = new NavigationController ();
			
		_loadingViewController = new LoadingViewController();
			
		// Добавляем контроллер на стек.
		navigationController.Init(navigationController, _loadingViewController);

		BackgroundManager.Init ();
	}

	public void Dispose ()
	{
		NavigationController.Dispose ();
		navigationController = null;
	}

	public void OnDestroy() 
	{
		_loadingViewController = null;
	}
#region

	/// <summary>
	/// Each loading helper goes through sharedInstance and _loadingViewController, so calling one
	/// before Init or after OnDestroy throws.
	/// </summary>
	public static void ShowLoadingView () {
		sharedInstance._loadingViewController.ShowView ();
	}

	public static void HideLoadingView () {
		sharedInstance._loadingViewController.HideView ();
	}

	public static void HideLoadingViewWithDelay (float delay) {
		sharedInstance._loadingViewController.HideViewWithDelay (delay);
	}

	public static void SetLoadingProgress (float progress) {
		sharedInstance._loadingViewController.SetProgress (progress);
	}

	public static void StartShowingAsyncOperationProgress (AsyncOperation asyncOperation) {
		sharedInstance._loadingViewController.StartShowingAsyncOperationProgress (asyncOperation);
	}

	public static void ShowLoadingWhileMonoDownloading (float timeout, Action callback)
		{
			sharedInstance._loadingViewController.ShowLoadingWhileMonoDownloader(timeout, callback);
		}

		public static void ShowLoadingWhileCoversLoaded (float timeout, Action callback, List<IHaveTexture> TexturesList)
		{
			sharedInstance._loadingViewController.ShowLoadingWhileCoversLoaded(timeout, callback, TexturesList);
		}

#endregion
	// Обработка back button для Android
	
	void Update ()
	{
		// Unity reports the Android back button as Escape, and this forwards it to
		// NavigationController.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			NavigationController.ProcessBackButton();
		}
	}
	
	void OnApplicationPause (bool pauseStatus) 
	{
		// Only while a special event view or offer is pending: pausing shows the game loading view
		// unless the block flag is set, and resuming starts the delayed return to the menu.
		if (GameState.ShowSpecialEventView || OffersHelper.NeedShowOffer) {
			if (pauseStatus && !isMenuTransitionBlocked) {
				ShowGameLoadingView.CallActionIfNotNull();
			} else if (!pauseStatus) {
				StartCoroutine(LoadMenuCorutine());
			}
		}
	}

	IEnumerator LoadMenuCorutine ()
	{
		float waitPeriod = 1.5f;

		string loadedSceneName = SceneManager.ActiveSceneName;

		// The flag and scene are checked before the 1.5 second wait, and LoadMenuScene checks the
		// flag again afterwards, so a block set during the wait also stops the load and is
		// consumed.
		if (isMenuTransitionBlocked || loadedSceneName.Equals("loading") || loadedSceneName.Equals("menu"))
			yield break;

		yield return new WaitForSeconds(waitPeriod);

		LoadMenuScene();
	}

	void OnApplicationFocus (bool focus) 
	{
		if (focus) {
			HideAndroidSystemUI.DisableNavUI();
		}
	}

	// PopUp Windows.
	public static void ShowBuySinglePictureOrFullSetPopUp(Picture pic, Texture texture) 
	{
		PopUpSinglePictureViewController popUp = new PopUpSinglePictureViewController(texture, Constants.BUY_SINGLE_PICTURE_OR_FULL_SET_TITLE, Constants.BUY_SINGLE_PICTURE_OR_FULL_SET_MSG);
		
		popUp.YesButtonText = pic.Cost.ToString ();
		popUp.NoButtonText = pic.PictureSet.Cost;

		// All three buttons only pop the pop-up; the two costs appear only as button text.
		popUp.onYesClick += () => {
			NavigationController.PopViewController ();
		};
		
		popUp.onNoClick += () => {
			NavigationController.PopViewController ();
		};
		
		popUp.onExitClick += () => {
			NavigationController.PopViewController ();
		};
		
		NavigationController.PushViewControllerPopUp(popUp);
	}

	public static void ShowOutOfCoinsPopUp()
		{
		}
		
		private static void OpenMarketUrl ()
		{
			Application.OpenURL (Constants.RATE_US_URL);
		}

		// Resolution manipulations.
		public static Vector2 GetScreenSize () 
		{
			if (sharedInstance == null) {
				return Vector2.zero;
			}

			return new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
		}
		
		public static float GetScreenAspectRatio ()
		{
			if (sharedInstance == null) 
			{
				// Without an instance, this returns a fixed ratio instead of dividing the zero
				// vector that GetScreenSize would give.
				return 1.3333f;
			}
			
			Vector2 screenSize = GetScreenSize();
			
			return screenSize.x / screenSize.y;
		}

		public static Vector2 PanelSizeInScreenSpace (UIPanel panel) 
		{
			return UIRectSizeInScreenSpace(panel);
		}
		
		public static Vector2 WidgetSizeInScreenSpace (UIWidget _widget) 
		{
			return UIRectSizeInScreenSpace(_widget);
		}

		public static Vector2 WidgetSizeInScreenSpace (UIRect _widget) 
		{
			return UIRectSizeInScreenSpace(_widget);
		}

		public static Vector3[] WidgetCornersInScreenSpace (UIRect rect) 
		{
			Vector3[] corners = rect.worldCorners;
			
			for (int i = 0; i < corners.Length; ++i) 
				corners[i] = ServiceLocator.sharedInstance.MainCamera.WorldToScreenPoint(corners[i]);
			
			return corners;
		}

		private static Vector2 UIRectSizeInScreenSpace (UIRect rect) 
		{
			if (rect != null) 
			{
				Vector3[] corners = WidgetCornersInScreenSpace(rect);
				// NGUI orders worldCorners bottom-left, top-left, top-right, bottom-right, so
				// corners at x 100 and 300 and y 50 and 250 give a size of (200, 200).
				return new Vector2(corners[3].x - corners[0].x, corners[1].y - corners[0].y);
			}
			return Vector2.zero;
		}


		//Transition

		static bool isMenuTransitionBlocked = false;

		/// <summary>
		/// Example: after this call, a pause with an offer pending shows no loading view and the
		/// resume coroutine exits at once, leaving the flag set; the next parameterless
		/// LoadMenuScene call from anywhere is then skipped and clears it.
		/// </summary>
		public static void BlockToMenuTransitionOnPause()
		{
			isMenuTransitionBlocked = true;
		}

		public static void LoadMenuScene () 
		{
			// The block is one-shot: this call returns without loading and clears it, so the
			// following call loads the menu.
			if (isMenuTransitionBlocked) {
				isMenuTransitionBlocked = false;
				return;
			}

			string loadedSceneName = SceneManager.ActiveSceneName;
			
			if (!loadedSceneName.Equals("loading") && !loadedSceneName.Equals("menu"))
				SceneManager.LoadSceneAsync ("menu");
		}

		public static void LoadMenuScene (bool isExitGame) 
		{
			// With isExitGame true the block is ignored and left set, and the menu loads unless
			// the loading or menu scene is already active.
			if (!isExitGame && isMenuTransitionBlocked) 
			{
				isMenuTransitionBlocked = false;
				return;
			}

			string loadedSceneName = SceneManager.ActiveSceneName;
			
			if (!loadedSceneName.Equals("loading") && !loadedSceneName.Equals("menu"))
				SceneManager.LoadSceneAsync ("menu");
		}

		public UIRoot GetRoot
		{
			get { return uiRoot; }
		}

		private static Action firstAction;
		private static Action secondAction;
		private static Action thirdAction;

		public static void OpenSharedPhoto(PictureSet set, int serverIndex)
		{
			// Unwinds the stack to the MainController, and does nothing more if the top is then
			// not one; ServerIndex is set before BuildPictureSet opens the set at index 0.
			NavigationController.PopViewControllerToView(typeof(MainController));
			MainController controller = NavigationController.TopViewController as MainController;
			if (controller != null) {
				GameState.ServerIndex = serverIndex;
				controller.BuildPictureSet(set, 0);
			}

		}
	}
}
