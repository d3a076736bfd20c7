/*
 * Shows a promoted application's image as a clickable NGUI texture and opens the application's
 * market page when it is clicked. Init stores the application info and the callback, sets the draw
 * depth from Priority, then loads the image from the local file if it exists. If the file is
 * missing, the image is first downloaded to that local path and the load is retried on success.
 * LocalTextureLoader reports back through LocalTextureLoaded, which fires the callback. The click
 * handler is attached in OnEnable and removed in OnDisable.
 */
using System;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using DLC.Downloader;
using DLC.Scam;
using System.Collections.Generic;
using System.IO;
using TextureLoader;
using UnityEngine;
using Utils;

namespace Game.UI {
    public class ApplicationTextureField : MonoBehaviour, IHaveTexture {
        [SerializeField] private UITexture _texture;

        private bool textureLoaded = false;

        public bool IsTextureLoaded {
            get;
            private set;
        }

        public bool IsVisible {
            get;
            private set;
        }

        private Action onTextureLoadedCallback;

        private ApplicationInfo _applicationInfo;

        /// <summary>
        /// Init must run before any click, since the click handler reads _applicationInfo; the
        /// callback is assigned before loadTexture so it is in place whenever LocalTextureLoaded
        /// runs.
        /// </summary>
        public void Init(ApplicationInfo applicationInfo, Action onTextureLoadedCallback) {

            this.onTextureLoadedCallback = onTextureLoadedCallback;
            _applicationInfo = applicationInfo;
            // NGUI draws widgets with higher depth on top, so a larger Priority puts this image
            // above lower-priority ones.
            _texture.depth = applicationInfo.Priority;

            loadTexture();
        }

        /// <summary>
        /// Targets all four anchors at the same parent so the texture follows that parent's bounds
        /// on every side.
        /// </summary>
        public void UpdateNguiAnchors( Transform parent ) {
            _texture.leftAnchor.target = parent;
            _texture.rightAnchor.target = parent;
            _texture.bottomAnchor.target = parent;
            _texture.topAnchor.target = parent;
        }
        
        void OnEnable() {
            UIEventListener.Get(gameObject).onClick = OnOpenUrlBtnClicked;
        }

        void OnDisable() {
            UIEventListener.Get(gameObject).onClick = null;
        }
        
        private void loadTexture() {
            // A missing file leads to a download that comes back here through onTextureDownloaded;
            // a failed download ends the chain with no retry, so the callback never fires.
            if (File.Exists(_applicationInfo.TextureLocalPath) == false) {
                downloadTexture();
            }
            else {
                LocalTextureLoader.RequestTexture(this, _applicationInfo.TextureLocalPath, _texture);
            }
        }

        private void downloadTexture() {
            DownloaderTask task = new DownloaderTask(_applicationInfo.TextureRemoteUrl, _applicationInfo.TextureLocalPath);
            Singleton<MonoDownloader>.Instance.StartDownload(task, onTextureDownloaded);
        }

        private void onTextureDownloaded( DownloaderTask task ) {
            // Unity's overloaded equality makes this == null true once the component has been
            // destroyed during the download, so the load is skipped.
            if( this == null || task.IsSuccesfull == false ){
                return;
            }
            loadTexture();
        }

        private void OnOpenUrlBtnClicked(GameObject go) {
            AppMetricaLogsProvider.ReportUserClickedToCrossPromo();
            // Saves the package name under SavedAppKey before closing the current view and opening
            // the market URL.
            SettingsManager.SetString(SettingsManager.SavedAppKey, _applicationInfo.PackageName);
            NavigationController.PopViewController();
            Application.OpenURL( _applicationInfo.MarketUrl );
        }

        public void LocalTextureLoaded(List<UITexture> victims) {
            IsTextureLoaded = true;
            // Clearing the callback after the call means it fires at most once, even if the loader
            // reports again.
            ActionExtensions.CallActionIfNotNull(onTextureLoadedCallback);
            onTextureLoadedCallback = null;
            textureLoaded = true;
        }
    }
}
