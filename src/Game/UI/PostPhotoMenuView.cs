/*
 * Small popup menu for one of the player's own pictures, with share and delete buttons and an
 * overlay that dismisses it. Share closes the menu and then opens the posting popup, or an
 * already-shared notice instead. Delete is handed to a callback supplied by the caller.
 */
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using UnityEngine;
using SmartLocalization;

namespace Game.UI
{
    public class PostPhotoMenuView : ViewBase
    {
        public GameObject btnShare;
        public GameObject btnDelete;
        public GameObject btnOverlay;

        public UISprite shareSprite;
    }

    public class PostPhotoMenuViewController : ViewControllerBase
    {
        private PostPhotoMenuView _menu;

        private System.Action _deleteIMG;

        private Picture _pic;

        private Texture _tex;


        public PostPhotoMenuViewController(Picture pic, Texture tex, System.Action deleteIMG) : base(typeof(PostPhotoMenuViewController))
        {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject,
                                            PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.POSTING_PHOTO_MENU_VIEW));
            _menu = viewObject.GetComponent<PostPhotoMenuView>();
            _deleteIMG = deleteIMG;
            _tex = tex;
            _pic = pic;
			
			// The share icon is set here in code, replacing whatever sprite the prefab has.
			_menu.shareSprite.spriteName = "icon_share_android";
        }

        public override void HandleBackAction()
        {
            base.HandleBackAction();
            // Back, overlay and share all end here, so each of them closes the menu right away.
            MarkViewAsQuickPopped();
            NavigationController.PopViewController();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();
            UIEventListener.Get(_menu.btnOverlay).onClick = OnBtnOverlay;
            UIEventListener.Get(_menu.btnShare).onClick = OnBtnShare;
            UIEventListener.Get(_menu.btnDelete).onClick = OnBtnDelete;
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            UIEventListener.Get(_menu.btnOverlay).onClick = null;
            UIEventListener.Get(_menu.btnShare).onClick = null;
            UIEventListener.Get(_menu.btnDelete).onClick = null;
        }


        #region USER_ACTION_EVENTS

        private void OnBtnShare(GameObject sender)
        {
            HandleBackAction();
            // The menu is already closed at this point. A picture whose picture-set index is in
            // the local shared list gets the already-shared popup instead of the posting screen.
            if (PostingPhotoManager.Instance.LocalMyInfo.isContainsPictureSetIndex(_pic.IndexInPictureSet))
            {
                StandardPopUp.ShowPopUpPhotoAlreadyShared();
            }
            else
            {
                NavigationController.PushViewControllerPopUp(new PostingPhotoViewController(_pic, _tex));
            }
        }

        private void OnBtnDelete(GameObject sender)
        {
            // The menu does not close itself here; what happens next is up to the caller's
            // callback.
            _deleteIMG.CallActionIfNotNull();
        }

        private void OnBtnOverlay(GameObject sender)
        {
            HandleBackAction();
        }

        #endregion

        public override void DisposeView()
        {
            // Drops the callback so the disposed view no longer refers to the caller.
            _deleteIMG = null;
            base.DisposeView();
        }
    }
}
