/*
 * Runs a store screen with two package sections: a store section built by packageBuilder and a
 * social section built by socialPackageBuilder. The constructor loads the prefab and records which
 * section opens first. OnViewConstructed starts that section's build, and the builder's completion
 * handler (onBuilded or onSocialBuilded) fades the view in and clears isBuilding. Tab clicks
 * dispose the other builder and rebuild, and the isSocialBilded and isBuilding guards stop a new
 * build while one is running. Click listeners live between PrepareViewBeforeShow and
 * PrepareViewBeforeHide, while builder events and the static bundle event are released in
 * DisposeView.
 */
using System.Linq;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using UnityEngine;

namespace Game.UI
{
    public class StoreViewController : ViewControllerBase
    {
        /// <summary>
        /// isBuildSocial picks the section built first; the default false opens the store packages.
        /// </summary>
        public StoreViewController(bool isBuildSocial = false) : base(typeof(StoreViewController))
        {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.STORE_VIEW));
            _storeView = viewObject.GetComponent<StoreView>();
            isSocialBilded = isBuildSocial;
        }

        public override void OnViewCreation()
        {
            _storeView.Init();
            _storeView.packageBuilder.Init();
            _storeView.socialPackageBuilder.Init();
            FlurryLogger.TrackOpenPuzzleGallery();
            // This is a static event, so the handler is removed in DisposeView; otherwise the
            // event would keep calling into this controller after it is gone.
            StorePackageBuilder.onBundlePurchased += OnBundlePurchased;
        }

        public override void HandleBackAction()
        {
            PopView();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();
            subscribeListeners();
        }

        private void subscribeListeners()
        {
            // UpdatePackageStateAction is this class's own static action. UpdatePackagesState
            // forwards it to StorePackageItem's static action, so any code that invokes this one
            // refreshes the package items.
            UpdatePackageStateAction += UpdatePackagesState;
            UIEventListener.Get(_storeView.btnBack).onClick = OnBackClick;
            UIEventListener.Get(_storeView.overlay).onClick = OnBackClick;
            UIEventListener.Get(_storeView.btnStorePackages).onClick = OnStorePackagesClick;
            UIEventListener.Get(_storeView.btnSocialPackages).onClick = OnSocialPackagesClick;
            UIEventListener.Get(_storeView.btnCoinsStore).onClick = OnCoinsStoreClick;
        }

        private void unsubscribeListeners()
        {
            UpdatePackageStateAction -= UpdatePackagesState;
            UIEventListener.Get(_storeView.btnBack).onClick = null;
            UIEventListener.Get(_storeView.overlay).onClick = null;
            UIEventListener.Get(_storeView.btnStorePackages).onClick = null;
            UIEventListener.Get(_storeView.btnSocialPackages).onClick = null;
            UIEventListener.Get(_storeView.btnCoinsStore).onClick = null;
        }

        public override void ShowView()
        {
            base.ShowView();
            _storeView.packageBuilder.EnableSection();
            // Package states are refreshed on every show, not only after a build.
            UpdatePackagesState();
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            unsubscribeListeners();
        }

        public override void HideView()
        {
            _storeView.packageBuilder.OnDisableSection();
            // Any coroutine started on the StoreView is stopped before the base hide runs.
            _storeView.StopAllCoroutines();
            base.HideView();
        }

        public override void OnViewConstructed()
        {
            _storeView.toggleSocial.Start();
            _storeView.toggleStore.Start();
            _storeView.buttonHolder.SetActive(FeatureManager.sharedInstance.IsShowSharedSection);
            // isBuilding stays true until a builder callback fires, so tab clicks in that window
            // return early.
            isBuilding = true;
            // Social first: the arrows are hidden and onSocialBuilded waits for the social build;
            // the store path mirrors this with onBuilded.
            if (isSocialBilded)
            {
                _storeView.arrows.SetActive(false);
                _storeView.toggleSocial.value = true;
                _storeView.socialPackageBuilder.OnStorePackagesBuilded += onSocialBuilded;
                _storeView.socialPackageBuilder.Build();
            }
            else
            {
                _storeView.arrows.SetActive(true);
                _storeView.toggleStore.value = true;
                _storeView.packageBuilder.OnStorePackagesBuilded += onBuilded;
                _storeView.packageBuilder.Build();
            }

            _storeView.UpdateAnchor();
        }

        private void onBuilded()
        {
            // Shows the store holder and hides the social one, then unsubscribes so a later Build
            // doesn't run this handler twice.
            _storeView.SocialHolder.alpha = 0f;
            _storeView.StoreHolder.alpha = 1f;
            _storeView.packageBuilder.OnStorePackagesBuilded -= onBuilded;
            ContentLoader.RequestAllBanners(Content.Instance.StoreBanners.Values.ToList());
            _storeView.packageBuilder.EnableSection();
            UpdatePackagesState();
            _storeView.viewTweenAlpha.PlayForward();
            isBuilding = false;
            // Pops every controller above this one, such as the loading overlay pushed by
            // OnStorePackagesClick.
            NavigationController.PopViewControllerToView(typeof(StoreViewController));
        }

        private void onSocialBuilded(bool isBuilded)
        {
            // false means the social build failed. The popup's callback switches to the store tab,
            // and isSocialBilded is still true at that point, so OnStorePackagesClick passes its
            // guard and rebuilds the store.
            if (isBuilded)
            {
                _storeView.SocialHolder.alpha = 1f;
                _storeView.StoreHolder.alpha = 0f;
                _storeView.socialPackageBuilder.OnStorePackagesBuilded -= onSocialBuilded;
                _storeView.viewTweenAlpha.PlayForward();
            }
            else
            {
                StandardPopUp.ShowNoInternetPopUp(delegate
                {
                    _storeView.toggleStore.value = true;
                    NavigationController.PopViewController();
                    OnStorePackagesClick(null);
                });
            }

            // Cleared on both success and failure, so the tabs respond again.
            isBuilding = false;
        }

        protected override void PopView()
        {
            // PopViewCalled blocks a second pop, for example back pressed twice during the
            // fade-out.
            if (PopViewCalled)
            {
                return;
            }

            base.PopView();
            // The controller leaves the navigation stack only after the reverse fade finishes.
            _storeView.viewTweenAlpha.SetOnFinished(NavigationController.PopViewController);
            _storeView.viewTweenAlpha.PlayReverse();
        }

        public override void DisposeView()
        {
            // Clears the tween's finish callback so a pending pop can't fire on a disposed view.
            _storeView.viewTweenAlpha.onFinished.Clear();
            StorePackageBuilder.onBundlePurchased -= OnBundlePurchased;
            // Both builders are unsubscribed whichever one was used; removing a handler that isn't
            // attached does nothing in C#.
            _storeView.packageBuilder.OnStorePackagesBuilded -= onBuilded;
            _storeView.packageBuilder.Dispose();
            _storeView.socialPackageBuilder.OnStorePackagesBuilded -= onSocialBuilded;
            _storeView.socialPackageBuilder.Dispose();
            base.DisposeView();
        }

        private void OnBackClick(GameObject go)
        {
            // With a daily popup pending, the store is quick-popped and the popup shown instead of
            // the animated PopView.
            if (IOTDPopUpShower.isNeedShowDailyPopup)
            {
                MarkViewAsQuickPopped();
                IOTDPopUpShower.ShowDailyPopUp();
            }
            else
            {
                PopView();
            }
        }

        private void OnStorePackagesClick(GameObject go)
        {
            // Acts only when the social section is current and no build is running; a click on the
            // already-open store tab returns here.
            if (!isSocialBilded || isBuilding)
            {
                return;
            }

            isBuilding = true;
            isSocialBilded = false;
            _storeView.toggleStore.value = true;
            _storeView.arrows.SetActive(true);
            _storeView.socialPackageBuilder.Dispose();
            _storeView.packageBuilder.OnStorePackagesBuilded += onBuilded;
            // The overlay stays until onBuilded pops back to this controller.
            NavigationController.PushViewControllerPopUp(new LoadingOverlayViewController());
            _storeView.packageBuilder.Build();
        }

        private void OnSocialPackagesClick(GameObject go)
        {
            // Mirror of the store guard: this ignores a click when social is already open or a
            // build is running.
            if (isSocialBilded || isBuilding)
            {
                return;
            }

            isBuilding = true;
            isSocialBilded = true;
            _storeView.toggleSocial.value = true;
            _storeView.arrows.SetActive(false);
            // Unlike the store path, no loading overlay is pushed here.
            _storeView.packageBuilder.Dispose();
            _storeView.socialPackageBuilder.OnStorePackagesBuilded += onSocialBuilded;
            _storeView.socialPackageBuilder.Build();
        }

        private void OnCoinsStoreClick(GameObject sender)
        {
        }

        private void OnBundlePurchased()
        {
            _storeView.packageBuilder.ChangeStateBanner();
        }

        /// <summary>
        /// Invokes StorePackageItem's static action only when something is subscribed to it.
        /// </summary>
        private void UpdatePackagesState()
        {
            if (StorePackageItem.UpdatePackageStateAction != null)
            {
                StorePackageItem.UpdatePackageStateAction();
            }
        }

        private bool isSocialBilded;
        private bool isBuilding;
        /// <summary>
        /// This is static and shared by every store controller; subscriptions are added on show and
        /// removed on hide.
        /// </summary>
        public static System.Action UpdatePackageStateAction = null;
        private StoreView _storeView;
    }
}
