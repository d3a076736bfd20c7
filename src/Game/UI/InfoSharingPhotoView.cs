/*
 * Shows one shared photo in a popup: author name and avatar, share date, description, like count
 * and toggle, and a comments section. Buttons let the player like the photo, open the author's
 * profile, play the puzzle or download the photo. The controller builds the view from a prefab,
 * fills it in OnViewCreation, wires the buttons in PrepareViewBeforeShow and unwires them in
 * PrepareViewBeforeHide. Closing fades the view out and pops the controller when the fade ends. A
 * static reference to the newest controller lets other code ask whether the open photo belongs to
 * the local player.
 */
using System;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Socialization;
using SmartLocalization;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Holds the scene references that the controller fills and wires; it has no behaviour of its
    /// own.
    /// </summary>
    public class InfoSharingPhotoView : ViewBase
    {
        public GameObject BtnClose;
        public GameObject BtnOverlay;
        public GameObject BtnLike;
        public GameObject BtnDoPuzzle;
        public GameObject BtnDownload;
        public CommentsSection SectionComments;
        public UILabel NameLabel;
        public UILabel DateSharedLabel;
        public UILabel DescriptionLabel;
        public UILabel CountLikesLabel;
        public UIToggle toggleLike;
        public GameObject likeLoading;
        public GameObject noInternet;
        public UITexture PhotoTexture;
        public UITexture AvatarTexture;
        public GameObject btnOpenProfile;
        public TweenAlpha viewTweenAlpha;
    }

    public class InfoSharingPhotoViewController : ViewControllerBase
    {
        /// <summary>
        /// Set by each constructor and read by IsOpenedMyPhoto, so it refers to the most recently
        /// built controller.
        /// </summary>
        private static InfoSharingPhotoViewController _instance;

        private InfoSharingPhotoView _infoView;
        private PostedPhoto _infoPhoto;
        /// <summary>
        /// Decides in SetAvatar whether the local profile avatar or the poster's avatar is shown.
        /// </summary>
        private bool _isMe;

        /// <summary>
        /// Blocks like taps while the like state is loading or a like request is pending.
        /// </summary>
        private bool isLikeRequestSend;


        public InfoSharingPhotoViewController(UITexture photoTexture, PostedPhoto infoPhoto)
            : base(typeof(InfoSharingPhotoViewController))
        {
            _instance = this;

            _infoPhoto = infoPhoto;


            // The view is instantiated under the UI root and shows the caller's photo texture.
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.INFO_SHARING_PHOTO_VIEW));

            _infoView = viewObject.GetComponent<InfoSharingPhotoView>();
            _infoView.PhotoTexture.mainTexture = photoTexture.mainTexture;

        }

        public static bool IsOpenedMyPhoto
        {
            get
            {
                // Compares hardware IDs with the local profile; the result is false when no
                // controller exists or it holds no photo.
                if (_instance != null
                    && _instance._infoPhoto != null
                    && _instance._infoPhoto.Player.HardwareID.Equals(MyProfileManager.Instance.Profile.player.HardwareID))
                    return true;
                return false;
            }
        }

        public override void OnViewCreation()
        {
            base.OnViewCreation();

            _infoView.SectionComments.Init(_infoPhoto);


            _infoView.NameLabel.text = _infoPhoto.Player.UserName;
            _infoView.DateSharedLabel.text = _infoPhoto.DateCreated.ToString("dd.MM.yyyy");
            _infoView.DescriptionLabel.text = _infoPhoto.Description;
            // Do-puzzle and download exclude each other. A photo whose server id is already in the
            // local social info can be played; any other photo must be downloaded first.
            _infoView.BtnDoPuzzle.SetActive(PostingPhotoManager.Instance.LocalSocialInfo.isContainsServerIndex(_infoPhoto.Id));
            _infoView.BtnDownload.SetActive(!PostingPhotoManager.Instance.LocalSocialInfo.isContainsServerIndex(_infoPhoto.Id));
            _isMe = _infoPhoto.Player.IsMe;



            SetAvatar();
            loadPhotoLike();


        }

        private void loadPhotoLike()
        {
            // This also sets isLikeRequestSend, so like taps are ignored until the status arrives.
            setLikeLoadingState(true);
            // Runs the toggle's initialisation before the reply sets its value.
            _infoView.toggleLike.Start();
            loadCanLike();
        }

        private void loadCanLike()
        {
            // The success flag is not checked; the returned liked state is applied either way.
            PostingPhotoManager.Instance.IsLikedPhoto(_infoPhoto.Id, (isSuccess, isLiked) =>
            {
                // Unity reports a destroyed view as null, so a reply that arrives after closing
                // does nothing.
                if (_infoView == null) return;
                _infoView.toggleLike.value = isLiked;
                // Turning off the collider blocks further taps once the photo is liked.
                _infoView.BtnLike.GetComponent<UnityEngine.BoxCollider2D>().enabled = !isLiked;
                // The count shown comes from the photo data, not from this reply.
                _infoView.CountLikesLabel.text = _infoPhoto.Likes.ToString();
                setLikeLoadingState(false);
            });
        }






        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();

            // Close and overlay both go through HandleBackAction, which fades the view out before
            // popping it.
            UIEventListener.Get(_infoView.BtnClose).onClick = OnBtnOverlayClick;
            UIEventListener.Get(_infoView.BtnOverlay).onClick = OnBtnOverlayClick;
            UIEventListener.Get(_infoView.BtnLike).onClick = OnBtnLikeClick;
            UIEventListener.Get(_infoView.BtnDownload).onClick = OnBtnDownloadClick;
            UIEventListener.Get(_infoView.BtnDoPuzzle).onClick = OnDoPuzzleClick;
            UIEventListener.Get(_infoView.btnOpenProfile).onClick = OnOpenProfileClick;
            _infoView.SectionComments.SubscribeBtn();
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();

            UIEventListener.Get(_infoView.BtnClose).onClick = null;

            UIEventListener.Get(_infoView.BtnOverlay).onClick = null;
            UIEventListener.Get(_infoView.BtnLike).onClick = null;
            UIEventListener.Get(_infoView.BtnDownload).onClick = null;
            UIEventListener.Get(_infoView.BtnDoPuzzle).onClick = null;
            UIEventListener.Get(_infoView.btnOpenProfile).onClick = null;

            _infoView.SectionComments.UnsubscribeBtn();
        }

        private void OnDoPuzzleClick(GameObject go)
        {
            UIManager.OpenSharedPhoto(DLC.Content.SocialPictureSet, _infoPhoto.Id);

        }

        private void OnBtnDownloadClick(GameObject go)
        {
            // The missing-photos list is replaced with just this photo.
            PostingPhotoManager.Instance.SocialMissingPhotos.Clear();
            PostingPhotoManager.Instance.SocialMissingPhotos.Add(_infoPhoto);
            // Returns to the main screen first. The picture set is built only if a MainController
            // ends up on top.
            NavigationController.PopViewControllerToView(typeof(MainController));
            MainController m = NavigationController.TopViewController as MainController;
            if (m != null)
            {
                GameState.ServerIndex = _infoPhoto.Id;
                // Builds the social picture set from index 0, after setting GameState.ServerIndex
                // to this photo's id.
                m.BuildPictureSet(DLC.Content.SocialPictureSet, 0);
            }
        }


        private void OnOpenProfileClick(GameObject go)
        {
            CommunityProfileManager.Instance.OpenUserProfile(_infoPhoto); //open profile 
        }

        public override void HandleBackAction()
        {
            PopView();
        }

        public override void OnViewConstructed()
        {
            base.OnViewConstructed();
            // Fades the view in; PopView later plays the same tween in reverse.
            _infoView.viewTweenAlpha.PlayForward();
        }

        public override void DisposeView()
        {
            _infoView.PhotoTexture.RemoveFromPanel();
            _infoView.PhotoTexture.mainTexture = null;
            // Clears the fade callback so the pop that runs when the tween finishes cannot fire
            // after disposal.
            _infoView.viewTweenAlpha.onFinished.Clear();
            _infoView.SectionComments.Dispose();
            base.DisposeView();
        }

        #region USER_ACTION_EVENTS

        private void OnBtnOverlayClick(GameObject sender)
        {
            HandleBackAction();
        }

        private void OnBtnLikeClick(GameObject sender)
        {
            // Ignored when the photo is already liked or a request is pending. The flag is set
            // here without showing the spinner.
            if (_infoView.toggleLike.value || isLikeRequestSend) return;
            isLikeRequestSend = true;
            PostingPhotoManager.Instance.LikePhoto(_infoPhoto.Id, OnSentLike);
        }

        #endregion

        #region SERVER_EVENTS

        private void OnSentLike(bool isSuccess)
        {
            if (isSuccess)
            {
                _infoView.toggleLike.value = true;
                _infoView.BtnLike.GetComponent<UnityEngine.BoxCollider2D>().enabled = false;
                // The like is counted locally instead of reloading the count from the server.
                _infoPhoto.Likes++;
                _infoView.CountLikesLabel.text = _infoPhoto.Likes.ToString();
            }
            else
            {
                StandardPopUp.ShowNoInternetPopUp();
            }
            // Clears isLikeRequestSend, so the player can retry after a failed like.
            setLikeLoadingState(false);

        }



        #endregion

        private void SetAvatar()
        {
            if (_isMe)
            {
                _infoView.AvatarTexture.mainTexture = getMeAvatar();
            }
            else
            {
                // An external avatar string longer than 2 characters means the avatar is fetched
                // from the server by Facebook user id. Otherwise the local avatar picked by
                // InternalAvatar is used.
                if (_infoPhoto.Player.ExternalAvatar != null && _infoPhoto.Player.ExternalAvatar.Length > 2)
                    AvatarManager.Instance.GetServerAvatar(_infoPhoto.Player.FacebookUserID, OnReceivedAvatar, true);
                else
                {

                    _infoView.AvatarTexture.mainTexture = AvatarManager.Instance.GetLocalAvatar(_infoPhoto.Player.InternalAvatar);
                }
            }
        }

        private Texture getMeAvatar()
        {
            // Uses the loaded profile picture once it is ready, otherwise the local avatar.
            if (MyProfileManager.Instance.Profile.player.isAvatarReady)
                return MyProfileManager.Instance.Profile.player.AvatarTexture;
            else
                return AvatarManager.Instance.GetLocalAvatar(MyProfileManager.Instance.Profile.player.InternalAvatar);
        }

        private void OnReceivedAvatar(Texture2D tex)
        {
            Debug.Log("OnReceivedAvatars");
            // A null texture leaves the avatar already shown in place.
            if (tex != null)
            {
                _infoView.AvatarTexture.mainTexture = tex;
            }
        }

        protected override void PopView()
        {
            // Prevents a second close while the fade-out is still running.
            if (PopViewCalled) return;
            base.PopView();


            // The controller is popped only when the reverse fade finishes.
            _infoView.viewTweenAlpha.SetOnFinished(new EventDelegate(onTweenFinished));
            _infoView.viewTweenAlpha.PlayReverse();
        }

        private void onTweenFinished()
        {
            NavigationController.PopViewController();
        }

        private void setLikeLoadingState(bool isLoading)
        {
            _infoView.likeLoading.SetActive(isLoading);
            // The flag follows the spinner, so hiding the spinner also re-enables like taps.
            isLikeRequestSend = isLoading;


        }



    }
}
