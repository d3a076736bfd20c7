/*
 * Controls the community window. Creation initializes the profile, friends, messages and search
 * tabs; showing subscribes their buttons and shows a bottom banner ad, and hiding unsubscribes
 * them. If the user is not logged into Facebook at creation, a login callback and the profile
 * refresh handlers are registered; a successful login pushes a loading overlay, which
 * UpdateContent pops when the profile arrives before refreshing the tabs. DisposeView tears all of
 * this down and deletes the community cache folders. Closing fades out, then pops.
 */
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Socialization;

namespace Game.UI
{
    using UnityEngine;

    public class CommunityViewController : ViewControllerBase
    {

        private CommunityView _communityView;


        public CommunityViewController() : base(typeof(CommunityViewController))
        {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.COMMUNITY_VIEW));
            _communityView = viewObject.GetComponent<CommunityView>();
        }

        public override void OnViewCreation()
        {
            base.OnViewCreation();
            _communityView.profile.Init();
            _communityView.TabFriends.Init();
            _communityView.TabMessage.Init();
            // Passing true finds the social tab even while it is inactive, so the search tab is
            // initialized either way.
            _communityView.GetComponentInChildren<CommunityTabSocial>(true).TabSearchFriends.Init();
            Debug.Log("FB LOGIN ? ="+SocializationManager.isLoggedFB());
            if (!SocializationManager.isLoggedFB())
            {
                // These hooks are set only when the user is not yet logged in; DisposeView removes
                // them in both cases.
                SocializationManager.AddCallbackLogInDone(OnFBLogin);
                // A plain assignment, so it replaces any other Refresh handler until DisposeView
                // sets it back to null.
                MyProfileManager.Instance.Refresh = UpdateContent;
                MyProfileManager.Instance.UnsuccessfulRequest = StandardPopUp.ShowNoInternetPopUpInCommunity;
            }
        }

        public override void HandleBackAction()
        {
            PopView();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();
            _communityView.profile.SubscribeBtn();
            _communityView.TabFriends.SubscribeBtn();
            _communityView.TabMessage.SubscribeBtn();
            _communityView.GetComponentInChildren<CommunityTabSocial>(true).SubscribeBtn();
            Ads.AdsManager.ShowAdMobBanner(Ads.Banners.BannerPosition.Bottom);
            UIEventListener.Get(_communityView.btnInviteFriends).onClick = OnBtnInviteFriendsClick;
            UIEventListener.Get(_communityView.btnOverlay).onClick = OnBtnCloseClick;
            UIEventListener.Get(_communityView.btnClose).onClick = OnBtnCloseClick;
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            _communityView.profile.UnsubscribeBtn();
            _communityView.TabFriends.UnsubscribeBtn();
            _communityView.TabMessage.UnsubscribeBtn();
            _communityView.GetComponentInChildren<CommunityTabSocial>(true).UnsubscribeBtn();
            UIEventListener.Get(_communityView.btnInviteFriends).onClick = null;
            UIEventListener.Get(_communityView.btnOverlay).onClick = null;
            UIEventListener.Get(_communityView.btnClose).onClick = null;
        }

        public override void OnViewConstructed()
        {
            base.OnViewConstructed();
            _communityView.UpdateAnchor();
        }


        public override void ShowView()
        {
            base.ShowView();
            // The finished callback clears itself after the fade-in so it does not fire again;
            // PopView later installs its own.
            _communityView.viewTweenAlpha.SetOnFinished(new EventDelegate(new EventDelegate.Callback(() =>
            {
                _communityView.viewTweenAlpha.onFinished.Clear();
            })));
            _communityView.viewTweenAlpha.PlayForward();
        }

        public override void DisposeView()
        {
            // Cleared first so a pending pop callback cannot fire after the view is disposed.
            _communityView.viewTweenAlpha.onFinished.Clear();
            CommunityProfileManager.Instance.StopReceivedProfile();
            _communityView.profile.Dispose();
            _communityView.TabFriends.Dispose();
            _communityView.TabMessage.Dispose();
            _communityView.GetComponentInChildren<CommunityTabSocial>(true).TabSearchFriends.Dispose();
            Ads.AdsManager.HideBanner();
            Ads.AdsManager.DisposeBanners();
            SocializationManager.RemoveCallbackLogInDone(OnFBLogin);
            MyProfileManager.Instance.Refresh = null;
            MyProfileManager.Instance.UnsuccessfulRequest = null;
            // Deletes every folder under the community cache path.
            ClearCash();
            base.DisposeView();
        }

        private void OnBtnInviteFriendsClick(GameObject go)
        {
            NativeShare.Share(Constants.INVITE_FRIENDS_TEXT,string.Empty,string.Empty,string.Empty);
        }

        private void OnBtnCloseClick(GameObject sender)
        {
            HandleBackAction();
        }

        private void OnFBLogin(bool isLogin)
        {
            // Removes itself first so it runs only once per registration.
            SocializationManager.RemoveCallbackLogInDone(OnFBLogin);

            _communityView.profile.OnFBLogInFinished(isLogin);
            _communityView.TabFriends.OnFBLogInFinished(isLogin);
            if (isLogin)
            {
                // The overlay stays up until UpdateContent pops it.
                NavigationController.PushViewControllerPopUp(new LoadingOverlayViewController());    
            }
        }

        public void UpdateContent(bool isNeed)
        {
            // Only an overlay that is on top is popped; any other top view is left alone.
            if (NavigationController.TopViewController is LoadingOverlayViewController)
            {
                NavigationController.PopViewController();
            }
            Debug.Log("UpdateContent isNeed = "+isNeed);
            // With isNeed false only the overlay is dismissed and the tabs keep their content.
            if (isNeed)
            {
                _communityView.profile.MyAccount.UpdateAccountInfo(true);
                _communityView.TabFriends.UpdateTable(true,MyProfileManager.Instance.Profile.Friends);
                _communityView.TabMessage.UpdateTable(true,MyProfileManager.Instance.Profile.Messages);
            }
        }

        public void GlobalReposition()
        {
            _communityView.profile.Reposition();
            _communityView.TabFriends.Reposition();
            _communityView.TabMessage.Reposition();
        }

        private void ClearCash()
        {
            FileUtils.ClearAllFolders(DLC.URLManager.PathCashCommunity());
        }

        /// <summary>
        /// Reached from CommunityMyAccount through a cast of
        /// NavigationController.TopViewController.
        /// </summary>
        public void ClickSharedPhoto( int serverIndex)
        {
            UIManager.OpenSharedPhoto(DLC.Content.MyImages, serverIndex);
        }

        protected override void PopView()
        {
            // Back and close both end here, so this guard keeps a second call from replaying the
            // tween or popping twice.
            if (PopViewCalled)
            {
                return;
            }
            base.PopView();
            _communityView.viewTweenAlpha.SetOnFinished(new EventDelegate(new EventDelegate.Callback(onTweenFinished)));
            _communityView.viewTweenAlpha.PlayReverse();
        }
        private void onTweenFinished()
        {
            NavigationController.PopViewController();
        }
    }
}
