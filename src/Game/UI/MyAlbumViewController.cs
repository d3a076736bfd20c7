/*
 * Drives the album screen from creation to disposal. The constructor places the view prefab under
 * the UI root, and OnViewCreation initialises the image-of-the-day item, the feature picture and
 * the click transactions of the menu controls. PrepareViewBeforeShow and PrepareViewBeforeHide
 * work as a pair: they attach and then detach the click handlers, the pause listener, the control
 * listeners and the banner ad. PopView fades the view out, and the navigation pop happens only
 * when that tween finishes. The bonus chain runs after construction, on resume and after a sync,
 * and only when the controller was created with showBonusView.
 */
using System;
using System.Collections.Generic;
using Ads;
using Assets.Scripts.Shared.Engine.UI;
using static Assets.Scripts.Shared.Engine.UI.Conditions.ViewConditions;
using static Assets.Scripts.Shared.Engine.UI.Conditions.ViewConditions.TutorialConditions;
using Assets.Scripts.Shared.Engine.UI.Controls;
using static Assets.Scripts.Shared.Engine.UI.Controls.ViewControlState;
using Assets.Scripts.Shared.Socialization;
using DLC;
using PictureOfTheDayGame;

namespace Game.UI
{
    public class MyAlbumViewController : ViewControllerBase, IHaveTexture
    {
        /// <summary>
        /// Set by subscribeControls and cleared by unsubscribeControls, so a second show does not
        /// subscribe the listeners twice.
        /// </summary>
        private bool _isControlsSubscribed;
        /// <summary>
        /// When false, ShowUserBonusesViews returns at once, so construction, resume and sync never
        /// lead to a bonus popup or offer.
        /// </summary>
        private bool showBonusView;

        protected MyAlbumView _myAlbumView;
        /// <summary>
        /// Starts as an empty lambda so onViewPoppedAnimated can call it without a null check; it
        /// is set to null after that first call.
        /// </summary>
        private Action onViewPoppedCallback = () => { };

        /// <summary>
        /// Loads the prefab, adds it as a child of the UI root and caches its MyAlbumView. The
        /// controls are not wired until OnViewCreation calls initControls.
        /// </summary>
        public MyAlbumViewController(bool showBonusView = false) : base(typeof(MyAlbumViewController))
        {
            this.showBonusView = showBonusView;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MY_ALBUM_VIEW));
            _myAlbumView = viewObject.GetComponent<MyAlbumView>();
        }

        /// <summary>
        /// Each control gets a transaction whose condition is always met and whose state is
        /// Visible, plus its click handler. The same seven controls are then registered with
        /// SetViewControls.
        /// </summary>
        private void initControls()
        {
            _myAlbumView.fieldStoreCoins.AddTransaction(new AlwaysTrue(), new Visible()).AddClickAction(onStoreCoinsClick);
            _myAlbumView.btnGallery.AddTransaction(new AlwaysTrue(), new Visible()).AddClickAction(onGalleryClick);
            _myAlbumView.btnSettings.AddTransaction(new AlwaysTrue(), new Visible()).AddClickAction(onSettingsClick);
            _myAlbumView.btnPiggyBank.AddTransaction(new AlwaysTrue(), new Visible()).AddClickAction(onPiggyBankClick);
            _myAlbumView.btnCommunity.AddTransaction(new AlwaysTrue(), new Visible()).AddClickAction(onCommunityClick);
            _myAlbumView.btnDailyGift.AddTransaction(new AlwaysTrue(), new Visible()).AddClickAction(OnDailyGiftBtnClicked);
            _myAlbumView.btnAchievement.AddTransaction(new AlwaysTrue(), new Visible()).AddClickAction(onAchievementnClick);

            SetViewControls(new ClickableControl[]
            {
                _myAlbumView.btnDailyGift,
                _myAlbumView.btnGallery,
                _myAlbumView.fieldStoreCoins,
                _myAlbumView.btnPiggyBank,
                _myAlbumView.btnSettings,
                _myAlbumView.btnCommunity,
                _myAlbumView.btnAchievement,
            });
        }

        /// <summary>
        /// Repeated calls return early until unsubscribeControls has run, so each listener is
        /// subscribed at most once per show.
        /// </summary>
        public void subscribeControls()
        {
            if (_isControlsSubscribed)
            {
                return;
            }
            _isControlsSubscribed = true;
            _myAlbumView.btnDailyGift.SubscribeListener();
            _myAlbumView.btnGallery.SubscribeListener();
            _myAlbumView.fieldStoreCoins.SubscribeListener();
            _myAlbumView.btnSettings.SubscribeListener();
            _myAlbumView.btnPiggyBank.SubscribeListener();
            _myAlbumView.btnCommunity.SubscribeListener();
            _myAlbumView.btnAchievement.SubscribeListener();
        }

        /// <summary>
        /// Has no guard of its own. It clears the flag so the next subscribeControls subscribes
        /// again.
        /// </summary>
        public void unsubscribeControls()
        {
            _myAlbumView.btnDailyGift.UnsubscribeListener();
            _myAlbumView.btnGallery.UnsubscribeListener();
            _myAlbumView.fieldStoreCoins.UnsubscribeListener();
            _myAlbumView.btnSettings.UnsubscribeListener();
            _myAlbumView.btnPiggyBank.UnsubscribeListener();
            _myAlbumView.btnCommunity.UnsubscribeListener();
            _myAlbumView.btnAchievement.UnsubscribeListener();
            _isControlsSubscribed = false;
        }

		/// <summary>
		/// Called from DisposeView; the view never touches these controls again after this.
		/// </summary>
		public void disposeControls()
		{
            _myAlbumView.btnDailyGift.Dispose();
            _myAlbumView.btnGallery.Dispose();
            _myAlbumView.fieldStoreCoins.Dispose();
            _myAlbumView.btnSettings.Dispose();
            _myAlbumView.btnPiggyBank.Dispose();
            _myAlbumView.btnCommunity.Dispose();
            _myAlbumView.btnAchievement.Dispose();

		}

		void OnDailyGiftBtnClicked()
        {
        }

        /// <summary>
        /// Pushes the store popup and then a loading overlay on top of it, and resets the
        /// NewPictureSetAlert count to 0.
        /// </summary>
        private void onGalleryClick()
        {
            NavigationController.PushViewControllerPopUp(new StoreViewController(false));
            NavigationController.PushViewControllerPopUp(new LoadingOverlayViewController());

            ManagerInGameAlert.Instance.UpdateCountAlert(typeof(NewPictureSetAlert), 0);
        }

        private void onStoreCoinsClick()
        {
        }

        private void onSettingsClick()
        {
            NavigationController.PushViewControllerPopUp(new SettingsViewController());
        }

        /// <summary>
        /// With no player save the click does nothing and the community screen is not opened.
        /// </summary>
        private void onCommunityClick()
        {
            if (!PlayerInfo.IsPlayerSaveExist)
            {
                return;
            }

            NavigationController.PushViewControllerPopUp(new CommunityViewController());
        }

        private void onPiggyBankClick()
        {
            Utils.Timer.TimerManager.PiggyBankTimer.Activate(true);
        }


        private void onAchievementnClick()
        {
        }

        public virtual void LocalTextureLoaded(List<UITexture> victims) { }
        public virtual bool IsTextureLoaded { get {return true; } }
        public virtual bool IsVisible { get { return true; } }
        /// <summary>
        /// The order is: timer, image-of-the-day item (today's set with a no-op click callback),
        /// availability update, feature picture, then initControls. The piggy bank updates its
        /// state only after its transaction exists.
        /// </summary>
        public override void OnViewCreation()
        {
            base.OnViewCreation();

            _myAlbumView.iotdTimerControl.Init();

            _myAlbumView.btnIotd.Init(DLC.Content.ImageOfTheDayPictureSet, pictureSet => { });
            PictureOfTheDayGameManager.Instance.UpdateAvaliable(Content.ImageOfTheDayPictureSet);

            _myAlbumView.btnFeaturePicture.Init();
            initControls();
            _myAlbumView.btnPiggyBank.UpdateState();
        }

        /// <summary>
        /// Back opens a yes/no quit dialog. Yes pops the dialog and quits the application, and No
        /// only pops the dialog.
        /// </summary>
        public override void HandleBackAction()
        {
            base.HandleBackAction();
            PopUpYesNoViewController quitGameDialog = new PopUpYesNoViewController(Constants.QUIT_GAME_TITLE, Constants.QUIT_GAME_MSG);
            quitGameDialog.onYesClick += () =>
            {
                NavigationController.PopViewController();
                UnityEngine.Application.Quit();
            };
            quitGameDialog.onNoClick += () =>
            {
                NavigationController.PopViewController();
            };

            NavigationController.PushViewControllerPopUp(quitGameDialog);
        }


        /// <summary>
        /// The onClick handlers are assigned rather than added, so showing the view again replaces
        /// them instead of stacking them. PrepareViewBeforeHide undoes each of these steps.
        /// </summary>
        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();

            UIEventListener.Get(_myAlbumView.btnSpecialEvent).onClick = OnSpecialEventClick;
            UIEventListener.Get(_myAlbumView.btnMyPictureSets).onClick = OnMyPhotoClick;
            UIEventListener.Get(_myAlbumView.btnFeaturePicture.gameObject).onClick = OnFeaturePhotoClick;
            UIEventListener.Get(_myAlbumView.btnIotd.GameObject).onClick = OnIOTDClick;
            _myAlbumView.ApplicationPause += OnApplicationPause;
            _myAlbumView.btnCommunity.UpdatePlayerInfo();
            subscribeControls();
            AdsManager.ShowAdMobBanner(Banners.BannerPosition.Bottom);
            // The callback ignores both arguments and refreshes the controls whatever the fetch
            // returned.
            Messages.MessagesManager.Instance.GetMessages((b, msgs) => UpdateControls());
        }

        /// <summary>
        /// buildSet pops this view before building today's set, and it does nothing if that set is
        /// null.
        /// </summary>
        private void OnIOTDClick(UnityEngine.GameObject go)
        {
            buildSet(DLC.Content.ImageOfTheDayPictureSet);
        }

        private void OnMyPhotoClick(UnityEngine.GameObject go)
        {
            NavigationController.PushViewControllerPopUp(new MyPicturesSetsViewController(MainController.PoolHolder));
        }

        /// <summary>
        /// The click is ignored when a preview is already on top, when there is no feature set, or
        /// when that set is downloading. An available set returns to MainController and is built
        /// there; any other set opens a preview popup.
        /// </summary>
        private void OnFeaturePhotoClick(UnityEngine.GameObject go)
        {
            if (NavigationController.TopViewController.GetType() == typeof(PreviewPackageViewController)) return;
            if (_myAlbumView.btnFeaturePicture.FeaturePictureSet == null)
            {
                return;
            }
            if (_myAlbumView.btnFeaturePicture.FeaturePictureSet.Status != PictureSetStatus.DOWNLOADING)
            {
                if (_myAlbumView.btnFeaturePicture.FeaturePictureSet.isAvailable)
				{
					NavigationController.PopViewControllerToView(typeof(MainController));
					MainController.BuildPictureSet(_myAlbumView.btnFeaturePicture.FeaturePictureSet);
					return;
				}
                NavigationController.PushViewControllerPopUp(new PreviewPackageViewController( _myAlbumView.btnFeaturePicture.FeaturePictureSet, false));
            }
        }

        /// <summary>
        /// A null set is ignored. Otherwise the top view is popped before MainController builds the
        /// set.
        /// </summary>
        private void buildSet(PictureSet set)
        {
            if (set != null)
            {
                NavigationController.PopViewController();
                MainController.BuildPictureSet(set);
            }
        }

        public override void ShowView()
        {
            base.ShowView();
        }

        /// <summary>
        /// Mirrors PrepareViewBeforeShow: it removes the pause handler, clears the four onClick
        /// handlers, unsubscribes the controls and hides the banner.
        /// </summary>
        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            _myAlbumView.ApplicationPause -= OnApplicationPause;

            UIEventListener.Get(_myAlbumView.btnSpecialEvent).onClick = null;
            UIEventListener.Get(_myAlbumView.btnMyPictureSets).onClick = null;
            UIEventListener.Get(_myAlbumView.btnFeaturePicture.gameObject).onClick = null;            
            UIEventListener.Get(_myAlbumView.btnIotd.GameObject).onClick = null;

            unsubscribeControls();
            AdsManager.HideBanner();
        }

        /// <summary>
        /// Fades the view in. In sync-account mode the continue-sync popup comes first, and the
        /// bonus chain waits for OnSyncSuccess; otherwise the chain runs at once.
        /// </summary>
        public override void OnViewConstructed()
        {
            base.OnViewConstructed();

            _myAlbumView.viewTweenAlpha.PlayForward();

            if (SocializationManager.IsModeSyncAccountActive)
            {
                StandardPopUp.ShowPopUpContinueSync(OnSyncSuccess);
            }
            else
            {
                ShowUserBonusesViews();
            }

        }

        /// <summary>
        /// The PopViewCalled guard means the finish handler is added and the reverse fade played
        /// only once. The navigation pop itself happens in onViewPoppedAnimated when the tween
        /// ends.
        /// </summary>
        protected override void PopView()
        {
            if (PopViewCalled)  return;
            
            base.PopView();
            _myAlbumView.viewTweenAlpha.onFinished.Add(new EventDelegate(onViewPoppedAnimated));
            _myAlbumView.viewTweenAlpha.PlayReverse();
        }

        /// <summary>
        /// Clears the tween's onFinished list, so the handler added in PopView is dropped together
        /// with the view. The banner is hidden before the banners are disposed.
        /// </summary>
        public override void DisposeView()
        {
			disposeControls();
			_myAlbumView.btnIotd.Dispose();
            _myAlbumView.viewTweenAlpha.onFinished.Clear();

            AdsManager.HideBanner();
            AdsManager.DisposeBanners();
            base.DisposeView();
        }

        private void onViewPoppedAnimated()
        {
            NavigationController.PopViewController();
            onViewPoppedCallback();
            onViewPoppedCallback = null;
        }

        /// <summary>
        /// Only a resume (paused == false) reruns the bonus chain; pausing does nothing.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            if (!paused)
            {
                ShowUserBonusesViews();
            }
        }

        /// <summary>
        /// Clears the profile manager's Refresh and removes a loading overlay if one is on top,
        /// then runs the bonus chain.
        /// </summary>
        void OnSyncSuccess(bool isUpdate)
        {
            Assets.Scripts.Shared.Socialization.MyProfileManager.Instance.Refresh = null;

            if (NavigationController.TopViewController is LoadingOverlayViewController)
            {
                NavigationController.PopViewController();
            }

            ShowUserBonusesViews();
        }

        /// <summary>
        /// Stops at the first step that reports it showed something. Community, special event and
        /// weekly chest all return false here, so with showBonusView set, the offer is shown unless
        /// TutorialLess1 is satisfied.
        /// </summary>
        private void ShowUserBonusesViews()
        {
            if (!showBonusView) return;

            if (ShowCommunityView()) return;
            if (ShowSpecialEventView()) return;
            bool tutorialActive = new TutorialLess1().IsSatisfied;
            if (tutorialActive || ShowWeeklyChestView()) return;
            OffersHelper.ShowOffer();
        }

        /// <summary>
        /// Returning false lets ShowUserBonusesViews continue to the next step; the same holds for
        /// the two methods below.
        /// </summary>
        private bool ShowWeeklyChestView()
        {
            return false;
        }

        private bool ShowSpecialEventView()
        {
            return false;
        }

        private bool ShowCommunityView()
        {
            return false;
        }

        private void OnSpecialEventClick(UnityEngine.GameObject go)
        {
        }

        void openSpecialEvent()
        {
        }
    }
}
