/*
 * Shows a player's profile popup built from a FriendsInfo. The constructor instantiates the view;
 * OnViewCreation works out whether the player is the user or a friend, loads the avatar, builds
 * one medal item per mode and, when the feature is on, the shared photo section.
 * PrepareViewBeforeShow fills the labels and the add-friend button and wires the click handlers
 * that PrepareViewBeforeHide clears. ShowView fades in; closing fades out and pops the controller
 * when the tween finishes. Clicking a shared photo opens the user's own set, the cached social
 * set, or a prompt to load the missing picture.
 */
using System;
using System.Collections;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace Game.UI
{
    public class CommunityProfileViewController : ViewControllerBase
    {

        private CommunityProfileView _profileView;
        private FriendsInfo _info;
        private CommunitySharedPhotoSection _sectionPhoto;
        private Boolean _isMe;
        private Boolean _isMyFriend;

        public CommunityProfileViewController(FriendsInfo info) : base(typeof (CommunityProfileViewController))
        {
            _info = info;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.COMMUNITY_PROFILE_VIEW));
            Debug.Log("CommunityProfileViewController create");
            _profileView = viewObject.GetComponent<CommunityProfileView>();
        }

        public override void OnViewCreation()
        {
            base.OnViewCreation();
            // Both flags are fixed at creation; they decide which photos show, whether the
            // add-friend button appears, and which set a photo opens from.
            _isMe = _info.player.IsMe;
            _isMyFriend = FriendsManager.IsMyFriend(_info.player.HardwareID);
            SetAvatar();
            SetMedalInfo();
            CreateSharedSection();
        }

        public override void HandleBackAction()
        {
            PopView();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();
            SetTextInfo();
            SetVisibilityBtnAddFriends();
            UIEventListener.Get(_profileView.btnClose).onClick = OnBtnCloseClick;
            UIEventListener.Get(_profileView.btnOverlay).onClick = OnBtnCloseClick;
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            UIEventListener.Get(_profileView.btnOverlay).onClick = null;
            UIEventListener.Get(_profileView.btnAddFriend).onClick = null;
            UIEventListener.Get(_profileView.btnClose).onClick = null;
        }

        private void OnBtnCloseClick(GameObject sender)
        {
            HandleBackAction();
        }


        private void OnBtnAddFriend(GameObject sender)
        {
            FriendsManager.Instance.AddFriend(_info.player.HardwareID, OnSentRequestAddFriend);
        }

        public override void DisposeView()
        {
            _profileView.viewTweenAlpha.onFinished.Clear();
            // The section exists only when the feature flag was on at creation, so the same flag
            // guards its disposal.
            if (FeatureManager.sharedInstance.IsShowSharedSection)
            {
                _sectionPhoto.Dispose();
            }
            base.DisposeView();
        }

        private void SetTextInfo()
        {
            _profileView.labelName.text = _info.player.UserName;
            _profileView.labelID.text = "ID: " + _info.player.ShortID;
            _profileView.labelGoldenCups.text = _info.cups.ToString();

        }

        private void SetMedalInfo()
        {
            // Modes with no entry in the dictionary are shown with 0 medals.
            var dict = _info.medals;
            for (int i = 0; i < GameState.TotalModes; ++i)
            {
                var go = NGUITools.AddChild(_profileView.tableMedal.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MEDAL_INFO));
                var behaviour = go.GetComponent<MedalInfo>();
                behaviour.Init(i, dict.ContainsKey(i) ? dict[i] : 0);
            }
            // The reposition runs on the view's MonoBehaviour, one frame end later, so the new
            // medal items are laid out first.
            _profileView.StartCoroutine(reposition());
        }


        private void SetAvatar()
        {

            // With a ready texture or a local avatar the spinner is hidden here; a server fetch
            // leaves it running until UpdateAvatar.
            if (!string.IsNullOrEmpty(_info.player.FacebookUserID))
            {
                if (_info.player.isAvatarReady)
                {
                    _profileView.AvatarTexture.mainTexture = _info.player.AvatarTexture;
                    _profileView.loading.SetActive(false);
                }
                else
                {
                    AvatarManager.Instance.GetServerAvatar(_info.player.FacebookUserID, UpdateAvatar, true);
                }
            }
            else
            {
                _profileView.loading.SetActive(false);
                _profileView.AvatarTexture.mainTexture = AvatarManager.Instance.GetLocalAvatar(_info.player.InternalAvatar);

            }
        }

        private void CreateSharedSection()
        {
            if (!FeatureManager.sharedInstance.IsShowSharedSection)
            {
                return;
            }
            var go = NGUITools.AddChild(_profileView.tableSection.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.COMMUNITY_SHARED_PHOTO_SECTION));
            _sectionPhoto = go.GetComponent<CommunitySharedPhotoSection>();
            // The owner-or-friend flag is passed on and decides which photos isNeedShow lets into
            // the table.
            _sectionPhoto.Init(_info.postedPhotos, _isMe || _isMyFriend, PlaySharedPhoto);

        }


        private IEnumerator reposition()
        {
            yield return new WaitForEndOfFrame();
            _profileView.tableMedal.Reposition();
            if (FeatureManager.sharedInstance.IsShowSharedSection)
            {
                _profileView.tableSection.Reposition();
            }
        }


        private void UpdateAvatar(Texture2D texture2D)
        {
            if (texture2D != null)
            {
                _profileView.AvatarTexture.mainTexture = texture2D;
            }
            // Hides the spinner even for a null texture, so a failed fetch does not leave it
            // spinning.
            _profileView.loading.SetActive(false);

        }

        private void OnSentRequestAddFriend(bool isSuccess)
        {
            // On success the button is replaced by the request-sent label; on failure the button
            // stays.
            _profileView.btnAddFriend.SetActive(!isSuccess);
            _profileView.labelRequestSent.gameObject.SetActive(isSuccess);
        }

        private void SetVisibilityBtnAddFriends()
        {
            if (_isMe || _isMyFriend)
            {
                _profileView.btnAddFriend.SetActive(false);
            }
            else
            {
                _profileView.btnAddFriend.SetActive(true);
                // The add-friend handler is wired only for strangers and is cleared on hide.
                UIEventListener.Get(_profileView.btnAddFriend).onClick = OnBtnAddFriend;
            }
        }

        public override void OnViewConstructed()
        {
            base.OnViewConstructed();

            _profileView.UpdateAnchor();
            if (FeatureManager.sharedInstance.IsShowSharedSection)
            {
                _sectionPhoto.Reposition();
            }         
            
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
            // The controller is popped only when the fade-out tween finishes.
            _profileView.viewTweenAlpha.SetOnFinished(new EventDelegate(new EventDelegate.Callback(onTweenFinished)));
            _profileView.viewTweenAlpha.PlayReverse();
        }
        private void onTweenFinished()
        {
            NavigationController.PopViewController();
        }

        public override void ShowView()
        {
            base.ShowView();
            _profileView.viewTweenAlpha.PlayForward();
        }
        private void PlaySharedPhoto(int serverIndex)
        {
            if (_isMe)
            {
                UIManager.OpenSharedPhoto(DLC.Content.MyImages, serverIndex);
            }
            else
            {
                
                // For other players, a photo whose server index is already held locally opens at
                // once; otherwise only this photo is queued as missing and a load prompt is shown.
                if (PostingPhotoManager.Instance.LocalSocialInfo.isContainsServerIndex(serverIndex))
                {
                    UIManager.OpenSharedPhoto(DLC.Content.SocialPictureSet, serverIndex);
                }
                else
                {
                    PostingPhotoManager.Instance.SocialMissingPhotos.Clear();
                    PostingPhotoManager.Instance.SocialMissingPhotos.Add(_info.postedPhotos[serverIndex]);
                    StandardPopUp.ShowPopUpLoadSharedPicture(serverIndex);
                }
                
            }
        }
    }
}
