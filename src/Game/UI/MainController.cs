/*
 * Runs the main picture-browsing screen. It owns one page builder that lays out a picture set, and
 * it picks the builder class from the set's flags. When a set needs a different builder class, it
 * builds the new one hidden and swaps it in. When the class stays the same, it rebuilds in place.
 * The constructor creates the view, pool holder, argument holder and first builder. OnViewCreation
 * then fills the pools and initialises the builder and the buttons, and OnViewConstructed starts
 * the first build and publishes the static instance. Most static members read that instance, which
 * DisposeView clears. MainPoolHolder creates and disposes the seven page pools the builders draw
 * from.
 */
using System;
using UnityEngine;
using Utils;
using Assets.Scripts.Shared.Engine.UI;
using static Assets.Scripts.Shared.Engine.UI.Conditions.ViewConditions;
using static Assets.Scripts.Shared.Engine.UI.Conditions.ViewConditions.TutorialConditions;
using Assets.Scripts.Shared.Engine.UI.Controls;
using static Assets.Scripts.Shared.Engine.UI.Controls.ViewControlState;
using Assets.Scripts.Shared;
using PictureOfTheDayGame;
using DLC;
using DLC.Localization;
using SmartLocalization;
using Tutorials;
using Ads;
using Game.UI.PagesBuilder;
using Game.UI.PackagesBuilder;
using Game.UI.PageBuilder;
using BuilderConditions = Assets.Scripts.Shared.Engine.UI.Conditions.ViewConditions.BuilderConditions;

namespace Game.UI
{
	public class MainController : ViewControllerBase
	{
		/// <summary>
		/// Static, so it outlives any one controller. It becomes true when the first build finishes
		/// in onBuildedInConstraction, whether or not that build succeeded, and DisposeView resets
		/// it.
		/// </summary>
		private static bool isMainMenuBuilded = false;
		public static bool MainMenuBuilded { get { return isMainMenuBuilded; } }

		/// <summary>
		/// Raised once, after the initial build. OnReBuilded is raised after an in-place rebuild or
		/// a builder swap. DisposeView drops both lists of subscribers.
		/// </summary>
		public event Action OnBuilded;
		public event Action OnReBuilded;

		private bool CashbackOnEnable = false;

		/// <summary>
		/// Reads through the static instance without a null check, so it needs a constructed,
		/// undisposed controller.
		/// </summary>
		public static bool isCashBack()

		{
			return instance.CashbackOnEnable;

		}

		/// <summary>
		/// Set in OnViewConstructed and cleared in DisposeView. Static members that dereference it
		/// unchecked need a live, constructed view.
		/// </summary>
		private static MainController instance;

		public static Type GetBuilderType()
		{
			return instance.BuilderType;
		}

		#region Show/Hide builders
		public static void ShowCurrentBuilder () {
			instance._builder.ShowView ();
		}

		public static void HideCurrentBuilder () {
			instance._builder.HideView ();
		}
		#endregion

		/// <summary>
		/// Returns an empty string, never null, when there is no controller, builder, built set or
		/// alias, so callers can test it with string.IsNullOrEmpty.
		/// </summary>
		public static string BuildedSetAlias {
			get
			{
				if (instance == null || instance._builder == null ||
					instance._builder.BuildedSet == null ||
					string.IsNullOrEmpty(instance._builder.BuildedSet.Alias))
				{
					return string.Empty;
				}

				return instance._builder.BuildedSet.Alias;
			}
		}

		private MainPoolHolder _poolHolder;
		private BuilderArgsHolder _builderArgsHolder;
		private IPagesBuilder _builder;
		private PictureSet pictureSet = null;
		private bool _isInternetConnectionCheckInProgress;
		private MyImagesGallery myImagesGallery;
		private MainView _mainView;
		private bool _isControlsSubscribed;
		/// <summary>
		/// -1 is the same default that BuildPictureSet passes when no particular picture is
		/// requested. It is handed to the builder in OnViewCreation.
		/// </summary>
		private int _centeredPictureIndex = -1;

		public static MainPoolHolder PoolHolder { get { return instance._poolHolder; }}

		/// <summary>
		/// Unlike CurrentPageItem, this has no null guard, so it needs a selected page item.
		/// </summary>
		public Picture Picture { get { return _builder.SelectedPageItem.Picture; } }
		public Type BuilderType { get { return _builder.BuilderType; } }

		/// <summary>
		/// Dereferences CurrentPageItem, which returns null when nothing is selected, so callers
		/// must make sure an item is selected first.
		/// </summary>
		public static Picture CurrentPicture { get { return CurrentPageItem.Picture; } }
		public static IPageItem CurrentPageItem { get {
				if (instance == null ||
					instance._builder == null ||
				    instance._builder.SelectedPageItem == null)
				{
					return null;
				}

				return instance._builder.SelectedPageItem;
			} }

		/// <summary>
		/// Instantiates the main view prefab under the UI root, then creates the builder for the
		/// given type through a factory bound to that view. pictureSet may be null;
		/// OnViewConstructed then builds the builder's default set.
		/// </summary>
		public MainController (Type type, PictureSet pictureSet) : base (typeof (MainController))
		{
			viewObject = NGUITools.AddChild (m_uiRoot.gameObject, PrefabsManager.LoadPrefab (PrefabsManager.PREFABS_FEATURES.MAIN_VIEW));
			_mainView = viewObject.GetComponent<MainView> ();
			_mainView.btnShareSprite.spriteName = "icon_share_android";
			_poolHolder = new MainPoolHolder ();
			_builderArgsHolder = new BuilderArgsHolder ();
			_builder = new Game.UI.PageBuilder.PagesBuilderFactory (_mainView.gameObject).GetBuilder (type);
			this.pictureSet = pictureSet;
		}

		/// <summary>
		/// pictureSet must be non-null here, because its flags are read to choose the builder type.
		/// </summary>
		public MainController (PictureSet pictureSet) : this (getBuilderTypeForPictureSet (pictureSet), pictureSet) {
		
		}

		public MainController (PictureSet pictureSet, int centeredPictureIndex) : this (getBuilderTypeForPictureSet (pictureSet), pictureSet) {
			_centeredPictureIndex = centeredPictureIndex;
		}

		#region Pools holder

		/// <summary>
		/// The checks run in a fixed order, so a set with several flags gets the first matching
		/// builder. For example, a set that is both image-of-the-day and my-images gets
		/// IOTDPagesBuilder. A set with no flags falls through to RegularPagesBuilder.
		/// </summary>
		private static Type getBuilderTypeForPictureSet (PictureSet pictureSet)
		{
			if (pictureSet.IsImageOfTheDay) {
				return typeof(IOTDPagesBuilder);
			}

			if (pictureSet.IsMyImages) {
				return typeof (MyImagesPagesBuilder);
			}

			if (pictureSet.IsSocialPackage) {
				return typeof (SocialPagesBuilder);
			}

			return typeof (RegularPagesBuilder);
		}

		public override void OnViewCreation ()
		{
			base.OnViewCreation ();
			NotificationManager.ShowIOTdNotification ();
			SavedGames.Utils.SavedGamesLoader.Load ();
            
			// The pools must exist before _builderArgsHolder.Init, because the builder arguments
			// are taken from this holder.
			_poolHolder.initPools ();
            
			myImagesGallery = new MyImagesGallery (_mainView.name);
			myImagesGallery.CreateMyImagesPackage ();
			_builderArgsHolder.Init (_poolHolder, _mainView, myImagesGallery);
			// Init must come before SetCenterPictureIndex and before any Build call in
			// OnViewConstructed.
			_builder.Init (_builderArgsHolder.GetArgs (_builder.BuilderType));

			_builder.SetCenterPictureIndex (_centeredPictureIndex);
            
			// Lets the tutorial manager re-run UpdateControls, so button states follow tutorial
			// progress.
			ManagerTutorial.Instance.update = UpdateControls;
			initControls ();
		}

		#endregion

		/// <summary>
		/// After the base refresh, repositions the button table, because a visibility change leaves
		/// gaps otherwise. It then re-evaluates the share button.
		/// </summary>
		public override void UpdateControls()
		{
			base.UpdateControls ();
			_mainView.buttonsTable.Reposition ();
			updateShareButtonState ();
		}

		#region LifeCycle
		public override void OnViewConstructed ()
		{
			ManagerTutorial.Instance.FindTutorial ();
			base.OnViewConstructed ();

			// The one-shot handler is attached before Build, so a build that completes during the
			// call is still caught.
			_builder.OnBuildedCallback += onBuildedInConstraction;

			//building _builder
			if (pictureSet == null) {
				_builder.Build ();

				pictureSet = _builder.BuildedSet;

			} else {
				_builder.Build (pictureSet);
			}

			updateScrollPointsAfterBuilderChange ();
			updateBuildedPackageLabel ();
			updateShareButtonState ();
            
			// Static accessors see this controller only from here on. Before this point they
			// return empty values or throw.
			instance = this;

			//event to update right lable text when loading new locale
			LanguageManager.Instance.OnChangeLanguage += OnLanguageChanged;
			SmartLocalizationManager.OnLanguageUpdated += OnLanguageChanged;

			StandardPopUp.ShowStartMessage ();

		}

		private void OnLanguageChanged (LanguageManager languageManager)
		{
			updateBuildedPackageLabel ();
		}

		private void updateBuildedPackageLabel ()
		{
			if (_builder == null || _builder.BuildedSet == null) {
				return;
			}

			// Hides the package label only for the IOTD builder with a set that can still be
			// purchased.
			_mainView.labelPackageName.cachedGameObject.SetActive(_builder.BuilderType != typeof(IOTDPagesBuilder) || !_builder.BuildedSet.CouldBePurchased);
			// The label text is the localized "PictureSet" value, a space, then the translated set
			// name in double quotes. For example, a value X and a name Cats give: X "Cats".
			_mainView.labelPackageName.text = LanguageManager.Instance.GetTextValue("PictureSet") + " " + "\"" + _builder.BuildedSet.TranslatedName + "\"";
		}
        
		/// <summary>
		/// Detaches itself first, so later rebuilds on this builder don't run start-up logic again.
		/// Tutorial 1 is shown only after a successful build, and only if it isn't completed. The
		/// built flag, OnBuilded and the interstitial check run whatever the result.
		/// </summary>
		private void onBuildedInConstraction (bool isSuccess) {
			_builder.OnBuildedCallback -= onBuildedInConstraction;
			if (isSuccess && !ManagerTutorial.Instance.isTutorialCompleted(1))
            {
			    ManagerTutorial.Instance.ShowTutorial(null);
			}
			_mainView.playLabel.text = Constants.PLAY_KEY;
			isMainMenuBuilded = true;
			OnBuilded.CallActionIfNotNull ();
			showFullScreen();
		}

		private void showFullScreen()
		{
			// An interstitial is shown only on return from the game scene and only when one is
			// already loaded.
			if (SceneManager.IsReturnFromGameScene && AdsManager.IsFullscreenLoaded()) {
				AdsManager.ShowInterstitial (null);
			}
		}
        
		/// <summary>
		/// Asks for confirmation before quitting. Both answers pop the pop-up first, and only "yes"
		/// goes on to quit the application.
		/// </summary>
		public override void HandleBackAction()
		{
			base.HandleBackAction ();

			var popUp = new PopUpYesNoViewController(Constants.QUIT_GAME_TITLE, Constants.QUIT_GAME_MSG);
			popUp.onYesClick += () =>
			{ 
				NavigationController.PopViewController();
				Application.Quit();
			};
			popUp.onNoClick += () =>
			{
				NavigationController.PopViewController();
			};

			NavigationController.PushViewControllerPopUp(popUp);
		}


		public override void PrepareViewBeforeShow ()
		{
			base.PrepareViewBeforeShow ();
			// subscribeControls is guarded by _isControlsSubscribed, so showing the view again
			// does not add listeners twice.
			subscribeControls ();
			setButtonsVisibility (true);
			UpdateControls ();
		}

		private void setButtonsVisibility (bool isVisible) {
            
			// && binds tighter than ||, so the arrows are switched whenever hiding. When showing,
			// they are switched only for builders that are neither IOTD nor MyImages. For example,
			// with the IOTD builder and isVisible true, the condition is false, so the arrows keep
			// their state.
			if (_builder.BuilderType != typeof(IOTDPagesBuilder)&&
			    _builder.BuilderType != typeof (MyImagesPagesBuilder)||!isVisible)
			{
				_mainView.arrowControls.SetActiveArrow (isVisible);
			}

			_mainView.btnPlay.gameObject.SetActive (isVisible);
			// When a picture is selected, this overrides the value just set: the play button's
			// active state ends up equal to whether that picture is bought, for both showing and
			// hiding.
			updateEnableBtnPlay ();
		}

		public override void ShowView ()
		{
			base.ShowView ();

			updateBuildedPackageLabel ();
		}

		public override void PrepareViewBeforeHide ()
		{
			// Listeners are removed before the buttons are hidden, so no clicks are handled during
			// the hide.
			unsubscribeControls ();
			setButtonsVisibility (false);
		}

		public override void DisposeView ()
		{
			// Static state is cleared first, so static accessors stop reaching this controller as
			// teardown begins.
			isMainMenuBuilded = false;

			instance = null;
			OnBuilded = null;
			OnReBuilded = null;
            
			disposeControl ();
			// The center handler is removed before the builder is disposed, so the disposed
			// builder holds no reference back to this controller.
			_builder.CenterOnChild.onCenter -= onBuilderCenterOnPage;
			LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
			SmartLocalizationManager.OnLanguageUpdated -= OnLanguageChanged;
			_builder.Dispose ();

			// The pools and the argument holder are disposed after the builder, which was
			// initialised from them.
			_poolHolder.Dispose ();
			_builderArgsHolder.Dispose ();
			_mainView.StopAllCoroutines ();
            
			base.DisposeView ();
		}

		#endregion

		#region Public part

		public static void BuildPictureSet (PictureSet pictureSet)
		{
			instance.BuildPictureSet (pictureSet, -1);
		}


		public static void BuildPicture (PictureSet pictureSet, int centeredPictureIndex = -1)
		{
			instance.BuildPictureSet (pictureSet, centeredPictureIndex);
		}

		/// <summary>
		/// Only the same-type path applies centeredPictureIndex. In that path, a one-shot
		/// onRebuilded is attached before Rebuild so that OnReBuilded fires when it finishes. A
		/// different type goes to changeBuilder, which takes only the set.
		/// </summary>
		public void BuildPictureSet (PictureSet pictureSet, int centeredPictureIndex = -1)
		{
			var targetBuilderType = getBuilderTypeForPictureSet (pictureSet);

			this.pictureSet = pictureSet;

			if (_builder.BuilderType != targetBuilderType) {
				changeBuilder (targetBuilderType, pictureSet);
			} else {
				_builder.SetCenterPictureIndex (centeredPictureIndex);
				_builder.OnBuildedCallback += onRebuilded;
				_builder.Rebuild (pictureSet);
				updateScrollPointsCount ();
				updateBuildedPackageLabel ();
			}
		}

		/// <summary>
		/// Detaches itself and raises OnReBuilded even when the rebuild reports failure.
		/// </summary>
		private void onRebuilded (bool obj)
		{
			_builder.OnBuildedCallback -= onRebuilded;
			OnReBuilded.CallActionIfNotNull ();
		}

		public static void ChangeBuilder (Type type, PictureSet changingPictureSet = null) {
			instance.changeBuilder (type, changingPictureSet);
		}

		/// <summary>
		/// Builds the new builder hidden while the old one stays on screen. Button listeners are
		/// removed for the whole transition and restored whether it succeeds or fails. On failure,
		/// the new builder is disposed and the old one remains current. Asking for the builder type
		/// that is already current does nothing.
		/// </summary>
		private void changeBuilder (Type type, PictureSet changingPictureSet = null) {
			if (_builder.BuilderType == type) {
				return;
			}

			unsubscribeControls ();
            
			var tempBuilder = new Game.UI.PageBuilder.PagesBuilderFactory (_mainView.gameObject).GetBuilder (type);

			tempBuilder.Init (_builderArgsHolder.GetArgs (type));

			// The delegate is first given a no-op value, because C# requires it to be assigned
			// before the lambda below can refer to it to detach itself.
			Action<bool> buildedAction = (a => {});

			buildedAction = (isSuccess) => {
				tempBuilder.OnBuildedCallback -= buildedAction;
				buildedAction = null;
				
				if (isSuccess)
				{
				    onBuilderChanged(type, tempBuilder);
				}
				else {
				    tempBuilder.Dispose();
				    tempBuilder = null;
				}
				
				subscribeControls();
			};
			ManagerTutorial.Instance.FindTutorial ();
			
			tempBuilder.OnBuildedCallback += buildedAction;
			tempBuilder.BuildHidden (changingPictureSet);
		}

		/// <summary>
		/// Shows the new builder, detaches the center handler from the old one, disposes it and
		/// makes the new one current. The handler is then reattached through
		/// updateScrollPointsAfterBuilderChange.
		/// </summary>
		private void onBuilderChanged(Type type, IPagesBuilder tempBuilder)
		{
			
		    tempBuilder.ShowViewAnimated ();

			_builder.CenterOnChild.onCenter -= onBuilderCenterOnPage;
			_builder.Dispose ();
			_builder = tempBuilder;

		    updateBuildedPackageLabel ();
		    updateScrollPointsAfterBuilderChange ();
		    UpdateControls ();
			OnReBuilded.CallActionIfNotNull();
		}
        
		#endregion
        
		#region Private part
		/// <summary>
		/// After subscribing, applies the already-centered object at once, so buttons and arrows
		/// match the current page without waiting for the next center event.
		/// </summary>
		private void updateScrollPointsAfterBuilderChange()
		{
			_builder.CenterOnChild.onCenter += onBuilderCenterOnPage;
			updateScrollPointsCount ();
			if (_builder.CenterOnChild.centeredObject != null) {
				onBuilderCenterOnPage (_builder.CenterOnChild.centeredObject);
			}
		}

		private void updateScrollPointsCount()
		{
		}

		/// <summary>
		/// Does nothing when no picture is selected, which leaves the play button as it was.
		/// </summary>
		private void updateEnableBtnPlay()
		{
			if(_builder == null || _builder.SelectedPageItem == null || _builder.SelectedPageItem.Picture == null)
			{
				return;
			}

			var picture = _builder.SelectedPageItem.Picture;

			var isBought = picture.IsBought();
			_mainView.btnPlay.gameObject.SetActive(isBought);
		}
        
		private void onBuilderCenterOnPage(GameObject centeredobject)
		{
			updateEnableBtnPlay();
			_mainView.arrowControls.SetActiveArrow (_builder.BuildedSet);
			updateShareButtonState ();
		}

		/// <summary>
		/// Changes the share button only while the shared section feature is on. It is visible only
		/// under the MyImages builder, and only when the selected picture's index is not already in
		/// the local posting info.
		/// </summary>
		private void updateShareButtonState()
		{
			if(_builder == null || _builder.SelectedPageItem == null || _builder.SelectedPageItem.Picture == null)
			{
				return;
			}

			if (FeatureManager.sharedInstance.IsShowSharedSection)
			{
				_mainView.btnShare.gameObject.SetActive(
					_builder.BuilderType == typeof (MyImagesPagesBuilder) && 
					!PostingPhotoManager.Instance.LocalMyInfo.isContainsPictureSetIndex(_builder.SelectedPageItem.Picture.IndexInPictureSet));
			}
		}

		/// <summary>
		/// An exact product-id match means the whole set was bought. A match on the prefix alone
		/// means one picture of the set was bought. The exact test must come first, because an id
		/// always starts with itself. For example, with the set id "a", buying "a" unlocks every
		/// picture, while buying "a_2" takes the prefix branch.
		/// </summary>
		private void OnPackagePurchased(string productID)
		{
			var pictureSet = _builder.BuildedSet;

			if (productID.Equals(pictureSet.ProductID))
			{
				pictureSet.BuyAllSinglePictures();
				onBuilderCenterOnPage(_builder.CenterOnChild.centeredObject);
			}
			else if (productID.StartsWith(pictureSet.ProductID))
			{
				pictureSet.BuyIfAllSinglePicturesBought();
				var picturePackage = _builder.SelectedPageItem as ICanUnlockingPageItem;
				if (picturePackage != null)
				{
					picturePackage.OnBought();
				}

				updateEnableBtnPlay();
			}
		}
        
		#endregion

		/// <summary>
		/// Stays put at index 0. Indexes come from the picture's position in the set.
		/// </summary>
		private void MoveBuilderToLeft()
		{
			int ind = _builder.SelectedPageItem.Picture.IndexInPictureSet;
			if (ind-1 >= 0) {
				_builder.centerOnItem (ind-1);
			}
		}

		/// <summary>
		/// With 5 pictures, index 4 stays put, because 5 is not less than 5.
		/// </summary>
		private void MoveBuilderToRight()
		{
			int ind = _builder.SelectedPageItem.Picture.IndexInPictureSet;
			if (ind+1 < _builder.BuildedSet.Pictures.Length) {
				_builder.centerOnItem (ind+1);
			}
		}

		public static void GetCostCashback(int cost)
		{
		}

		public void PlayCashbackAnimation()
		{
			_mainView.StartCoroutine (StartCashBackAnimation ());
		}
        
		private System.Collections.IEnumerator StartCashBackAnimation()
		{
			yield return new WaitForSeconds(1);
		}

		#region UI controls

		private void initControls()
		{
			// Each click action is chained after the transaction it is added with. The play
			// button, for example, runs OnIOTDPlayClick under the IOTD builder and onPlayClick
			// under the other three.
			_mainView.btnBack.AddTransaction(new AlwaysTrue(),
				new Visible()).AddClickAction(onMyAlbumClick);

			_mainView.btnMorePackages.AddTransaction (new AlwaysTrue (), new Visible ()).AddClickAction (showStoreView);
			_mainView.btnRightArrow.AddTransaction (new AlwaysTrue (), new Visible ()).AddClickAction (onRightArrowBtnCLick);
			_mainView.btnLeftArrow.AddTransaction (new AlwaysTrue (), new Visible ()).AddClickAction (onLeftArrowBtnCLick);
			_mainView.btnSettings.AddTransaction (new AlwaysTrue (), new Visible ()).AddClickAction (onSettingsBtnClicked);
			_mainView.btnOpenMyPackages.AddTransaction (new AlwaysTrue (), new Visible ()).AddClickAction (OnOpenPackagesClicked);

			_mainView.btnPlay.AddTransaction (new BuilderConditions.RegularPagesBuilder (), new Visible ()).AddClickAction (onPlayClick)
				.AddTransaction (new BuilderConditions.IOTDPagesBuilder (), new Visible ()).AddClickAction (OnIOTDPlayClick)
				.AddTransaction (new BuilderConditions.SocialPagesBuilder (), new Visible()).AddClickAction (onPlayClick)
				.AddTransaction (new BuilderConditions.MyImagesPagesBuilder (), new Visible()).AddClickAction (onPlayClick);

			// Visible only under the social builder. It also carries a Tutorial1 transaction to
			// Invisible.
			_mainView.btnComments.AddTransaction (new BuilderConditions.RegularPagesBuilder (), new Invisible ())
				.AddTransaction (new BuilderConditions.IOTDPagesBuilder (), new Invisible ())
				.AddTransaction (new BuilderConditions.MyImagesPagesBuilder (), new Invisible ())
				.AddTransaction (new BuilderConditions.SocialPagesBuilder (), new Visible ()).AddClickAction (onBtnCommentClick)
				.AddTransaction (new Tutorial1 (), new Invisible ());

			_mainView.btnAddFromGallery.AddTransaction (new BuilderConditions.MyImagesPagesBuilder (), new Visible ()).AddClickAction (onAddFromGalleryClick);
			_mainView.btnAddFromCamera.AddTransaction (new BuilderConditions.MyImagesPagesBuilder (), new Visible ()).AddClickAction (onAddFromCameraClick);
			_mainView.btnDelete.AddTransaction (new BuilderConditions.MyImagesPagesBuilder (), new Visible ()).AddClickAction (onDeleteClick);
			_mainView.btnShare.AddTransaction (new BuilderConditions.MyImagesPagesBuilder (), new Visible ()).AddClickAction (onBtnShareClick);
			// Gives the four MyImages-only buttons an Invisible transaction for each of the other
			// three builder types.
			foreach (var button in new[] { _mainView.btnAddFromGallery, _mainView.btnAddFromCamera, _mainView.btnDelete, _mainView.btnShare })
				button.AddTransaction (new BuilderConditions.RegularPagesBuilder (), new Invisible ())
					.AddTransaction (new BuilderConditions.IOTDPagesBuilder (), new Invisible ())
					.AddTransaction (new BuilderConditions.SocialPagesBuilder (), new Invisible ());

			// Registers the same twelve controls that subscribeControls, unsubscribeControls and
			// disposeControl handle. A button added here must be added to all four.
			SetViewControls (new ClickableControl[] {
				_mainView.btnPlay,
				_mainView.btnRightArrow,
				_mainView.btnLeftArrow,
				_mainView.btnAddFromGallery,
				_mainView.btnAddFromCamera,
				_mainView.btnDelete,
				_mainView.btnShare,
				_mainView.btnBack,
				_mainView.btnComments,
				_mainView.btnSettings,
				_mainView.btnOpenMyPackages,
				_mainView.btnMorePackages
			});
		}

		public void subscribeControls()
		{
			if (_isControlsSubscribed)
			{
				return;
			}

			_isControlsSubscribed = true;

			_mainView.btnRightArrow.SubscribeListener();
			_mainView.btnLeftArrow.SubscribeListener ();
			_mainView.btnPlay.SubscribeListener ();
			_mainView.btnMorePackages.SubscribeListener ();
			_mainView.btnOpenMyPackages.SubscribeListener ();
			_mainView.btnSettings.SubscribeListener ();
			_mainView.btnBack.SubscribeListener ();
			_mainView.btnAddFromGallery.SubscribeListener ();
			_mainView.btnAddFromCamera.SubscribeListener ();
			_mainView.btnDelete.SubscribeListener ();
			_mainView.btnShare.SubscribeListener ();
			_mainView.btnComments.SubscribeListener();

			_mainView.OnImageFromGalleryChosen += IsImageFromGalleryChosen;
		}

		/// <summary>
		/// Not guarded by the flag, but it resets the flag, so the next subscribeControls call
		/// subscribes again.
		/// </summary>
		public void unsubscribeControls()
		{
			_mainView.btnRightArrow.UnsubscribeListener();
			_mainView.btnLeftArrow.UnsubscribeListener();
			_mainView.btnPlay.UnsubscribeListener();
			_mainView.btnMorePackages.UnsubscribeListener();
			_mainView.btnOpenMyPackages.UnsubscribeListener();
			_mainView.btnSettings.UnsubscribeListener();
			_mainView.btnBack.UnsubscribeListener();
			_mainView.btnAddFromGallery.UnsubscribeListener();
			_mainView.btnAddFromCamera.UnsubscribeListener();
			_mainView.btnDelete.UnsubscribeListener();
			_mainView.btnShare.UnsubscribeListener();
			_mainView.btnComments.UnsubscribeListener();

			_mainView.OnImageFromGalleryChosen -= IsImageFromGalleryChosen;

			_isControlsSubscribed = false;
		}

		public void disposeControl()
		{
			_mainView.btnRightArrow.Dispose();
			_mainView.btnLeftArrow.Dispose();
			_mainView.btnPlay.Dispose();
			_mainView.btnSettings.Dispose();
			_mainView.btnOpenMyPackages.Dispose();
			_mainView.btnMorePackages.Dispose();
			_mainView.btnBack.Dispose();
			_mainView.btnAddFromGallery.Dispose();
			_mainView.btnAddFromCamera.Dispose();
			_mainView.btnDelete.Dispose();
			_mainView.btnShare.Dispose();
			_mainView.btnComments.Dispose();
		}

		private void onMyAlbumClick()
		{
			NavigationController.PushViewControllerPopUp(new MyAlbumViewController());
		}

		/// <summary>
		/// The loading overlay is pushed on top of the store, and the new-set alert count is reset
		/// to 0.
		/// </summary>
		private void showStoreView()
		{
			var storeVC = new StoreViewController(false);
			NavigationController.PushViewControllerPopUp(storeVC);
			NavigationController.PushViewControllerPopUp(new LoadingOverlayViewController());
			ManagerInGameAlert.Instance.UpdateCountAlert(typeof(NewPictureSetAlert), 0);
		}

		private void onSettingsBtnClicked()
		{
			NavigationController.PushViewControllerPopUp(new SettingsViewController());
		}

		private void onBuyIotdPackages()
		{
			string currentIotdName = Content.ImageOfTheDayPictureSet == null ? string.Empty : 
				Content.ImageOfTheDayPictureSet.Alias;
			NavigationController.PushViewControllerPopUp(new global::UI.Views.CalendarView.CalendarViewContrroller());
		}

		/// <summary>
		/// Under the MyImages builder the two arrows move the other way. The test uses the builder
		/// object's runtime type.
		/// </summary>
		private void onRightArrowBtnCLick()
		{
			if (_builder.GetType() == typeof (MyImagesPagesBuilder)) {
				MoveBuilderToLeft();
			} else {
				MoveBuilderToRight();
			}
		}

		private void onLeftArrowBtnCLick()
		{
			if (_builder.GetType() == typeof (MyImagesPagesBuilder)) {
				MoveBuilderToRight();
			} else {
				MoveBuilderToLeft();
			}
		}

		private void OnOpenPackagesClicked()
		{
			NavigationController.PushViewControllerPopUp(new MyPicturesSetsViewController(PoolHolder));
		}

		private void onPlayClick(GameObject sender)
		{
			onPlayClick();
		}

		/// <summary>
		/// When the picture-of-the-day game is available, the active set is image-of-the-day and no
		/// pieces remain, the method restarts both scale tweens from 0 and returns without opening
		/// the difficulty selector. In every other case it opens the selector.
		/// </summary>
		private void OnIOTDPlayClick()
		{
			if (Singleton<PictureOfTheDayGameManager>.Instance.GameIsAvaliable)
			{
				if (Content.GetActivePictureSet().IsImageOfTheDay &&
					Singleton<PictureOfTheDayGameManager>.Instance.CountPieces <= 0)
				{
					var labelTweenScale = _mainView.countPiecesIOTDGameLabel.GetComponent<TweenScale>();
					var btnTweenScale = _mainView.btnPlayIOTDGame.GetComponent<TweenScale>();
					labelTweenScale.tweenFactor = 0;
					btnTweenScale.tweenFactor = 0;

					labelTweenScale.PlayForward();
					btnTweenScale.PlayForward();
					return;
				}

				NavigationController.PushViewControllerPopUp(new SelectorDifficultyViewController(_builder.SelectedPageItem.Picture));
			}
			else
			{
				NavigationController.PushViewControllerPopUp(new SelectorDifficultyViewController(_builder.SelectedPageItem.Picture));
			}
		}

		private void onPlayClick()
		{
			if (!_builder.IsCanPlay) {
				return;
			}

			// Resets the play button's colour state to Normal before the pop-up covers it.
			_mainView.btnPlay.GetComponent<UIButtonColor>().SetState(UIButtonColor.State.Normal, true);
			NavigationController.PushViewControllerPopUp(new SelectorDifficultyViewController(_builder.SelectedPageItem.Picture));
		}

		private void startGame(bool startedNewGame)
		{
			GameManager.StartGame(startedNewGame);
		}

		private void onAddFromCameraClick()
		{
			myImagesGallery.OnOpenCameraButton (Content.MyImages);
		}

		private void onAddFromGalleryClick()
		{
			myImagesGallery.OnOpenImageGalleryButton (Content.MyImages);
		}

		/// <summary>
		/// The string argument is not read. After adding the picture, rebuilding Content.MyImages
		/// either refreshes the MyImages builder in place or swaps to it.
		/// </summary>
		private void IsImageFromGalleryChosen(string Success)
		{
			MyImagesGallery.IsNeedShowLastAdded = true;
			createNewPicture ();
			BuildPictureSet (Content.MyImages);
		}

		private void createNewPicture()
		{
			var picture = myImagesGallery.CreateNewPicture ();
			// New gallery pictures are strictly free, and availability is recomputed after the add
			// so the new picture counts.
			picture.IsStrictlyFree = true;
			Content.MyImages.AddPicture (picture);
			Content.MyImages.UpdatePicturesAvailability ();
		}

		private void onDeleteClick()
		{

			var popUp = new PopUpYesNoViewController(Constants.DELETE_PICTURE_TITLE, Constants.DELETE_PICTURE_MSG);
			// The pop-up is popped before the delete starts. The cast needs the current builder to
			// implement ICanDeletePage; initControls makes the delete button visible only under
			// the MyImages builder.
			popUp.onYesClick += () =>
			                                     {
			                                     	NavigationController.PopViewController();
													((ICanDeletePage)_builder).DeletePageItem(_builder.SelectedPageItem, onPictureDelete);
			                                     };
			// Plain assignment replaces any handlers already on these two callbacks.
			popUp.onNoClick = NavigationController.PopViewController;
			popUp.onExitClick = NavigationController.PopViewController;

			NavigationController.PushViewControllerPopUp(popUp);
		}

		private void onPictureDelete()
		{
			// Once no pictures are available in MyImages, switches to another set fetched by a
			// fixed alias.
			if (Content.MyImages.AvailableSize == 0) {
				BuildPictureSet (Content.GetPictureSet ("CatClones"));
			}
		}

		private void onPiggyBankClick()
		{
		}
        
		private void onStoreCoinsClick()
		{
		}

		private void onBtnShareClick()
		{
			// The same index check as updateShareButtonState, so a picture already posted opens
			// nothing.
			if(!PostingPhotoManager.Instance.LocalMyInfo.isContainsPictureSetIndex(_builder.SelectedPageItem.Picture.IndexInPictureSet))
			{
				NavigationController.PushViewControllerPopUp(new PostingPhotoViewController(_builder.SelectedPageItem.Picture, _builder.SelectedPageItem.Texture.mainTexture));
			}
		}

		private void onBtnCommentClick()
		{
			if(_builder == null || _builder.SelectedPageItem == null || _builder.SelectedPageItem.Picture == null)
			{
				return;
			}

			// Maps the local picture index to a server index before the request.
			var index = PostingPhotoManager.Instance.LocalSocialInfo.GetServerIndex(_builder.SelectedPageItem.Picture.IndexInPictureSet);
			NavigationController.PushViewControllerPopUp(new LoadingOverlayViewController());
            
			// The overlay is popped in the callback for both outcomes. The selected item is read
			// when the callback runs, not when the click happened.
			PostingPhotoManager.Instance.GetSharingPhoto(index,(isSuccess, photo) => {
				NavigationController.PopViewController();
				if(isSuccess) {
					NavigationController.PushViewControllerPopUp(new InfoSharingPhotoViewController(_builder.SelectedPageItem.Texture, photo));
				}
				else {
					StandardPopUp.ShowNoInternetPopUp();
				} 
			});
		}
		#endregion
	}

	/// <summary>
	/// Its fields stay null until initPools runs, and Dispose dereferences each of them, so
	/// initPools must run first.
	/// </summary>
	public class MainPoolHolder
	{
		public IOTDPagesPool iotdPagesPool;
		public RegularPagesPool regularPagesPool;
		public MyImagesPagesPool myImagesPagesPool;
		public MyAlbumPackagesPool myAlbumPackagesPool;
		public MyPictureSetsPool myPictureSetsPool;
		public IOTDPackagesPool iotdPackagesPool;
		public SocialPagesPool socialPagesPool;

		/// <summary>
		/// Each pool is created and initialised before the next one.
		/// </summary>
		public void initPools()
		{
			regularPagesPool = new RegularPagesPool ();
			regularPagesPool.Init ();

			iotdPagesPool = new IOTDPagesPool ();
			iotdPagesPool.Init ();

			iotdPackagesPool = new IOTDPackagesPool ();
			iotdPackagesPool.Init ();

			myImagesPagesPool = new MyImagesPagesPool ();
			myImagesPagesPool.Init ();

			myAlbumPackagesPool = new MyAlbumPackagesPool();
			myAlbumPackagesPool.Init ();

			myPictureSetsPool = new MyPictureSetsPool ();
			myPictureSetsPool.Init ();

			socialPagesPool = new SocialPagesPool ();
			socialPagesPool.Init ();
		}

		public void Dispose ()
		{
			regularPagesPool.Dispose ();
			iotdPagesPool.Dispose ();
			myImagesPagesPool.Dispose ();
			iotdPackagesPool.Dispose ();
			myAlbumPackagesPool.Dispose ();
			myPictureSetsPool.Dispose ();
			socialPagesPool.Dispose ();
		}
	}
}
