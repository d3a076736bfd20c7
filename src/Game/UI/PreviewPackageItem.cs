/*
 * One picture tile in the preview: it shows the cover and single-picture price, and opens a buy
 * popup when clicked. Init must come first, because every handler reads the picture it stores.
 * Init fills the price, hides the price holder for bought pictures, and loads the cover from the
 * local file or downloads it first. Cover loads go through LocalTextureLoader, which calls
 * LocalTextureLoaded to hide the loading label. Dispose detaches the click handlers, destroys an
 * unnamed texture and destroys the tile's GameObject.
 */
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using DLC.Downloader;
using System;
using System.Collections.Generic;
using System.IO;
using TextureLoader;
using UnityEngine;

namespace Game.UI {
    public class PreviewPackageItem : MonoBehaviour, IHaveTexture {

        public UITexture packageTexture;

        [SerializeField] private UIButtonColor ItemButton;
        [SerializeField] private CoverLoader coverLoader;
        [SerializeField] private GameObject labelLoading;
        [SerializeField] private UILabel singlePictureCost;
        [SerializeField] private GameObject downloadButton;

        [SerializeField] private GameObject priceHolder;
        [SerializeField] private GameObject saleSpritePrice;
        [SerializeField] private GameObject defaultSpritePrice;
        
        
        private bool _textureLoaded = false;
        
        public string CoverPath {
            get {
                return picture.CoverPath;
            }
        }
        
        private Picture picture;
        private Action<int> onDownloadPressed;
        private Action<string> onBuyPressed;
        /// <summary>
        /// args supplies the download and buy callbacks; the download button is wired up but starts
        /// hidden.
        /// </summary>
        public void Init(Picture picture, PreviewArgs args) {
            
            defaultSpritePrice.SetActive(true);
            
            this.picture = picture;
            onDownloadPressed = args.OnDownloadPress;
            onBuyPressed = args.OnBuyPress;
            
            singlePictureCost.text = picture.Cost.ToString();
            
            priceHolder.SetActive( !picture.IsBought() );

            initCover();
            UIEventListener.Get(gameObject).onClick = OnPictureClicked;
            UIEventListener.Get(downloadButton.gameObject).onClick = OnDownloadButtonClicked;
            downloadButton.SetActive(false);
        }

        /// <summary>
        /// Disabling the UIButtonColor stops the hover and press tinting while the tile stays
        /// clickable.
        /// </summary>
        public void TurnOffPrices() {
            ItemButton.enabled = false;
            priceHolder.SetActive(false);
            downloadButton.SetActive(false);
        }

        private void OnDownloadButtonClicked(GameObject sender) {
            if( onDownloadPressed != null) {
                // Sends the picture's index within its set, the same key PreviewBuilder uses for
                // its position map.
                onDownloadPressed(picture.IndexInPictureSet);
            }
        }
        public void UpdateCover() {
            // this != null is Unity's destroyed-object check; a cover event or download callback
            // can arrive after Dispose, when picture and packageTexture are null.
            if (this != null && picture != null && packageTexture != null) {
                LocalTextureLoader.RequestTexture(this, picture.CoverPath, packageTexture);
            }
        }

        public void Dispose() {
            UIEventListener.Get(gameObject).onClick = null;
            UIEventListener.Get(downloadButton.gameObject).onClick = null;
            picture = null;
            if (packageTexture != null && packageTexture.mainTexture != null) {
                // Only a texture with an empty name is destroyed; a named texture is just detached
                // from the widget.
                if (string.IsNullOrEmpty(packageTexture.mainTexture.name)) {
                    NGUITools.Destroy(packageTexture.mainTexture);
                }
                packageTexture.mainTexture = null;
            }
            
            packageTexture = null;
            NGUITools.Destroy( this.gameObject );
        }

        private void OnPictureClicked(GameObject sender) {

            // Clicking a bought picture opens nothing.
            if (picture.IsBought()) {
                return;
            }

            PreviewPictureViewController previewPicture = new PreviewPictureViewController(picture, packageTexture);
            // On buy, the popup is marked quick-popped before it is closed, and the picture's
            // SingleID is then passed to the buy callback.
            previewPicture.OnPictureBuy += () => {
                previewPicture.MarkViewAsQuickPopped();
                NavigationController.PopViewController();
                ActionExtensions.CallActionIfNotNull(onBuyPressed, picture.SingleID);
            };
            NavigationController.PushViewControllerPopUp( previewPicture );
        }

        private void initCover() {
            // The local file is used only if it exists and the picture is not flagged for a cover
            // update; otherwise ExternalCoverPath is downloaded to CoverPath.
            if (File.Exists(picture.CoverPath) && !picture.UpdateCover) {
                UpdateCover();
            }
            else {
                Singleton<MonoDownloader>.Instance.StartDownload(picture.ExternalCoverPath, CoverPath, delegate(DownloaderTask task) {
                    // After Dispose picture is null, so a late download result is ignored; the
                    // UpdateCover flag is cleared only on success, so a failed download is tried
                    // again on the next Init.
                    if (picture != null) {
                        if (task.IsSuccesfull) {
                            picture.UpdateCover = false;
                            UpdateCover();
                        }
                    }
                });
            }
        }

        public void LocalTextureLoaded(List<UITexture> victims) {
            if (this != null && labelLoading != null) {
                labelLoading.SetActive(false);
            }
            _textureLoaded = true;
        }

        public bool IsTextureLoaded {
            get { return _textureLoaded; }
        }

        public bool IsVisible {
            // Visibility is read from coverLoader, not from any state of this tile.
            get { return coverLoader.Visible; }
        }
    }
}
