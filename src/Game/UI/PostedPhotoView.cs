/*
 * Popup where the player posts one picture; it shows the picture, a friends-only toggle and a
 * description box. Pressing post covers the screen with a loading overlay, reloads the picture
 * from its file path and hands texture, toggle and text to PostingPhotoManager. The result ends in
 * a success or failure popup shown over the main screen.
 */
using System.Collections;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using SmartLocalization;
using UnityEngine;

namespace Game.UI
{
    public class PostingPhotoView : ViewBase
    {
        public GameObject btnOverlay;
        public GameObject btnPost;
        public UITexture Photo;
        public UIToggle toggleOnlyForFriends;
        public UIInput inputDescription;
        public UIWidget window;

        public void UpdateAnchor()
        {
            // On smartphones the window is stretched to span from the bottom edge to the top edge
            // of its anchor target.
            if(ScreenSizeHelper.isSmartphone())
            {
                // NGUI anchor Set takes a relative position and a pixel offset: 1 is the target's
                // top edge, with no offset.
                window.topAnchor.Set(1f, 0f);
                window.bottomAnchor.Set(0f, 0f);
                window.ResetAnchors();
                window.ResetAnchors();
                window.UpdateAnchors();
            }
        }
    }

    public class PostingPhotoViewController : ViewControllerBase
    {
        private PostingPhotoView _postingView;

        private DLC.Picture _pic;

        public PostingPhotoViewController(DLC.Picture pic, Texture tex) : base(typeof(PostPhotoMenuViewController))
        {
            _pic = pic;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject,
                                            PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.POSTING_PHOTO_VIEW));
            _postingView = viewObject.GetComponent<PostingPhotoView>();
            _postingView.Photo.mainTexture = tex;
        }

        public override void HandleBackAction()
        {
            base.HandleBackAction();
            MarkViewAsQuickPopped();
            NavigationController.PopViewController();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();
            UIEventListener.Get(_postingView.btnOverlay).onClick = OnBtnOverlayClick;
            UIEventListener.Get(_postingView.btnPost).onClick = OnBtnPostClick;
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            UIEventListener.Get(_postingView.btnOverlay).onClick = null;
            UIEventListener.Get(_postingView.btnPost).onClick = null;
        }

        #region USER_ACTION_EVENTS

        private void OnBtnOverlayClick(GameObject sender)
        {
            HandleBackAction();
        }

        private void OnBtnPostClick(GameObject sender)
        {
            NavigationController.PushViewControllerPopUp(new LoadingOverlayViewController());
            // The controller is not a MonoBehaviour, so the coroutine runs on the view's
            // component.
            _postingView.StartCoroutine(Upload());
        }

        #endregion

        public override void OnViewConstructed()
        {
            base.OnViewConstructed();
            // Smartphone layout is applied once the view has been constructed.
            _postingView.UpdateAnchor();
        }

        private void OnFinishedPost(bool isSuccess)
        {
            // Unwinds to the main screen, which removes the loading overlay and this popup, before
            // the result is shown.
            NavigationController.PopViewControllerToView(typeof(MainController));
            if (isSuccess)
            {
                NavigationController.PushViewControllerPopUp(new PopUpOKViewViewController(
                    LanguageManager.Instance.GetTextValue("SharingPhoto_DoneTitle"),
                    LanguageManager.Instance.GetTextValue("SharingPhoto_DoneMsg"),
                    () => NavigationController.PopViewController()));
            }
            else
            {
                onPostError();
            }

        }

        private IEnumerator Upload()
        {
            // Reads the saved picture from disk through a file URL. The WWW object is disposed
            // when the block ends, after PostPhoto has been called.
            using (WWW www = new WWW("file://" + _pic.TexturePath))
            {
                yield return www;
                // The texture is posted only if loading finished and no error text is set.
                if (www.isDone && string.IsNullOrEmpty(www.error))
                {
                    // Posts the texture loaded from disk, not the one passed to the constructor,
                    // together with the friends-only flag and the description.
                    PostingPhotoManager.Instance.PostPhoto(_pic, www.texture, _postingView.toggleOnlyForFriends.value,
                                                           _postingView.inputDescription.value, OnFinishedPost);
                }
                else
                {
                    // Removes the loading overlay before the failure popup appears.
                    NavigationController.PopViewController();
                    onPostError();
                    Debug.Log("ERROR = " + www.error);
                }
            }
        }

        private void onPostError()
        {
            NavigationController.PushViewControllerPopUp(new PopUpOKViewViewController(
                    LanguageManager.Instance.GetTextValue("SharingPhoto_FailTitle"),
                    LanguageManager.Instance.GetTextValue("SharingPhoto_FailMsg"),
                    () => NavigationController.PopViewController()));
        }

        public override void DisposeView()
        {
            _postingView.StopCoroutine(Upload());
            base.DisposeView();
        }
    }
}
