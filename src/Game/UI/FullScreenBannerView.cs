/*
 * Full-screen store banner. FullScreenBannerView holds the widgets and records when its texture
 * has loaded. FullScreenBannerViewController builds the view from a prefab, wires the buy, close
 * and overlay clicks before showing and unwires them before hiding. It also requests the banner
 * image from a local path, fades in on show and fades out on pop. After the fade-out the
 * controller pops itself. If the banner's bundle was marked purchased and holds at least one known
 * picture set, a downloading-packages popup is pushed next.
 */
using System;
using System.Collections.Generic;
using Game.UI;
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;
using SmartLocalization;
using DLC;


namespace Game.UI
{
    public class FullScreenBannerView : ViewBase, IHaveTexture
    {
        #region Fields
        public GameObject btnBuy;
        public GameObject btnClose;
        public GameObject btnOverlay;
        public UILabel labelCost;
        public UITexture image;
        public GameObject        goldPuzzle;
		public TweenAlpha        viewTweenAlpha;
        private bool _textureLoaded;

        /// <summary>
        /// Loader callback; marks the texture as loaded whatever list it receives.
        /// </summary>
        public void LocalTextureLoaded(List<UITexture> victims)
        {
            _textureLoaded = true;
        }

        public bool IsTextureLoaded
        {
            get { return _textureLoaded; }
        }

        public bool IsVisible
        {
            get { return true; }
        }

        public void Dispose()
        {
            // Destroys the texture only when its name is null or empty, then drops both
            // references, so the view cannot be used afterwards.
            if (string.IsNullOrEmpty((image.mainTexture.name)))
            {
                Destroy(image.mainTexture);
            }
            image.mainTexture = null;
            image = null;

        }

        #endregion
    }

    public class FullScreenBannerViewController : ViewControllerBase
    {
        #region Fields

        private FullScreenBannerView _fullscreenBannerView;

        private StoreBanner _banner;

        /// <summary>
        /// Set by OnPurchasedBanner when the purchased ID matches the banner's item ID; read after
        /// the fade-out.
        /// </summary>
        private bool bundlePurchased;

        #endregion

        public FullScreenBannerViewController(StoreBanner banner) : base(typeof(FullScreenBannerViewController))
        {
            _banner = banner;

            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.FULLSCREEN_BANNER_VIEW));

            _fullscreenBannerView = viewObject.GetComponent<FullScreenBannerView>();
        }
        #region Methods

        public override void OnViewCreation()
        {
            base.OnViewCreation();
        }

        public override void HandleBackAction()
        {
            PopView();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();

            UIEventListener.Get(_fullscreenBannerView.btnBuy).onClick = OnBtnBuyClick;

            // Overlay and close button share one handler through the chained assignment.
            UIEventListener.Get(_fullscreenBannerView.btnOverlay).onClick =
                UIEventListener.Get(_fullscreenBannerView.btnClose).onClick = OnBtnCloseClick;

            LocalTextureLoader.RequestTexture(_fullscreenBannerView, _banner.LocalFullscreenImagePath, _fullscreenBannerView.image);

            // The gold puzzle icon shows only for items that are not bought through the market.
            _fullscreenBannerView.goldPuzzle.SetActive(_banner.TradingItem.IsPurchasedWithMarket == false);

            // Text is the localized "Fullscreen_banner" string, a space, then the banner's own
            // text.
            _fullscreenBannerView.labelCost.text = LanguageManager.Instance.GetTextValue("Fullscreen_banner") + " " + _banner.Text;
        }

        public override void ShowView()
        {
            base.ShowView();

            _fullscreenBannerView.viewTweenAlpha.PlayForward();
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            UIEventListener.Get(_fullscreenBannerView.btnBuy).onClick = null;
            UIEventListener.Get(_fullscreenBannerView.btnOverlay).onClick =
                UIEventListener.Get(_fullscreenBannerView.btnClose).onClick = null;
        }

        protected override void PopView()
        {
            // Repeated close requests start the fade-out only once.
            if (PopViewCalled)
            {
                return;
            }

            base.PopView();

            _fullscreenBannerView.viewTweenAlpha.SetOnFinished(new EventDelegate (onTweenFinished));
            _fullscreenBannerView.viewTweenAlpha.PlayReverse();
        }

        private void onTweenFinished()
        {
            // The banner leaves navigation before any download popup is pushed.
            NavigationController.PopViewController();

            ShowBundePurchasedMessage();
        }

        public override void DisposeView()
        {
			// Clearing the tween callbacks stops onTweenFinished from running on a disposed view.
			_fullscreenBannerView.viewTweenAlpha.onFinished.Clear();

            _fullscreenBannerView.Dispose();

            base.DisposeView();
        }

        #endregion

        #region Handlers
        private void OnBtnBuyClick(GameObject sender)
        {
            string productID = _banner.TradingItem.ProductID;
        }

        private void OnBtnCloseClick(GameObject sender)
        {
            HandleBackAction();
        }
        private void ShowBundePurchasedMessage()
        {
            // Nothing is offered unless a purchase was recorded for this banner.
            if (bundlePurchased == false || _banner == null)
            {
                return;
            }

            StoreBundle bundle = Content.GetBundleByTradingItemID(_banner.ItemID);

            if (bundle != null)
            {
                // The popup is pushed only if at least one trading item maps to a picture set; the
                // downloading controller filters out the rest itself.
                var hasAnyPictureSetInBundle = bundle.TradingItems.Exists(item =>
                {
                    return Content.GetPictureSetByProductID(item.ProductID) != null;
                });

                if (hasAnyPictureSetInBundle)
                {
                    NavigationController.PushViewControllerPopUp(new DownloadingPackagesViewController(bundle));
                }
            }
        }

        private void OnPurchasedBanner(string productId)
        {
            // On a matching purchase it notifies the StorePackageBuilder listener, if any, then
            // closes; the download offer follows the fade-out.
            if (_banner != null && productId.Equals(_banner.ItemID))
            {
                bundlePurchased = true;

                if (StorePackageBuilder.onBundlePurchased != null)
                {
                    StorePackageBuilder.onBundlePurchased();
                }
                PopView();
            }
        }
        #endregion
    }
}
