/*
 * Controls a popup that shows one picture enlarged with its price and with close, zoom and buy
 * buttons. The constructor instantiates the view prefab under the UI root. OnViewCreation fills in
 * the price and copies the tile's texture, polling every half second until it exists. Click
 * handlers are attached before show and removed before hide. Closing plays the fade in reverse and
 * pops the controller when the tween ends; buying raises OnPictureBuy at once, and a close that
 * follows a buy raises it again at tween end instead of popping.
 */
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using System;
using System.Collections;
using UnityEngine;

namespace Game.UI {
    public class PreviewPictureViewController : ViewControllerBase {
        public event Action OnPictureBuy = delegate { };
        
        private Picture _picture;
        private UITexture _texture;
        private bool _isBuyCalled;
        
        private PreviewPictureView _previewView;
        
        /// <summary>
        /// Keeps the tile's UITexture rather than its image, because mainTexture may still be null
        /// while the cover loads.
        /// </summary>
        public PreviewPictureViewController( Picture picture, UITexture texture )                                                  : base(typeof(PreviewPictureViewController)) {
            _picture = picture;
            _texture = texture;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.PREVIEW_PICTURE_VIEW));
            _previewView = viewObject.GetComponent<PreviewPictureView>();
        }

        public override void HandleBackAction() {
            PopView();
        }
        public override void OnViewCreation() {
            base.OnViewCreation();
            _previewView.labelPicturePrice.text = _picture.Cost.ToString();
            // When the texture is missing, polling starts; setTexture ends it by calling
            // StopAllCoroutines on the view, which stops every other coroutine on that view too.
            if (_texture.mainTexture == null) {
                _previewView.StartCoroutine(waitingTextureCoroutine());
            } else {
                setTexture();
            }
        }

        private void setTexture() {
            _previewView.uiTexture.mainTexture = _texture.mainTexture;
            _previewView.loading.SetActive(false);
            _previewView.StopAllCoroutines();
        }

        private IEnumerator waitingTextureCoroutine() {
            while (true) {
                if (_texture.mainTexture != null) {
                    setTexture();
                    break;
                }
                // Checks every 0.5 seconds until the texture appears or DisposeView stops the
                // view's coroutines.
                yield return new UnityEngine.WaitForSeconds(0.5f);
            }
        }
        
        public override void PrepareViewBeforeShow() {
            base.PrepareViewBeforeShow();
            UIEventListener.Get(_previewView.overlay).onClick = onOverlayClick;
            UIEventListener.Get(_previewView.btnClose).onClick = onCloseClick;
            UIEventListener.Get(_previewView.btnLoupe).onClick = onLoupeClick;
            UIEventListener.Get(_previewView.btnBuy).onClick = onBuyClick;
        }
        public override void PrepareViewBeforeHide() {
            base.PrepareViewBeforeHide();
            UIEventListener.Get(_previewView.overlay).onClick = null;
            UIEventListener.Get(_previewView.btnClose).onClick = null;
            UIEventListener.Get(_previewView.btnLoupe).onClick = null;
            UIEventListener.Get(_previewView.btnBuy).onClick = null;
        }

        public override void OnViewConstructed() {
            _previewView.viewTweenAlpha.PlayForward();
        }

        protected override void PopView() {
            // PopViewCalled ensures that overlay, close and back actions start the fade-out only
            // once.
            if (PopViewCalled) {
                return;
            }
            base.PopView();
            // Navigation pops the controller only after the reverse fade finishes.
            _previewView.viewTweenAlpha.SetOnFinished(onTweenFinished);
            _previewView.viewTweenAlpha.PlayReverse();
        }
        private void onTweenFinished () {
            if (_isBuyCalled) {
                OnPictureBuy();
            } else {
                NavigationController.PopViewController();
            }
        }
        
        public override void DisposeView() {
            _previewView.StopAllCoroutines();
            // Events are cleared before base disposal so that a late tween or buy cannot raise
            // them on a disposed controller.
            OnPictureBuy = null;
            _previewView.viewTweenAlpha.onFinished.Clear();
            _picture = null;
            _texture = null;
            _previewView.uiTexture.mainTexture = null;
            base.DisposeView();
        }
        
        private void onOverlayClick( GameObject go ) {
            PopView();
        }
        private void onCloseClick(GameObject go){
            PopView();
        }
        private void onLoupeClick(GameObject go){
            NavigationController.PushViewControllerPopUp( new ZoomViewController(_picture) );
        }
        private void onBuyClick(GameObject go){
            // The flag is set before raising the event, so if the close tween runs later,
            // onTweenFinished raises the buy again instead of popping.
            _isBuyCalled = true;
            OnPictureBuy();
        }
    }
}
