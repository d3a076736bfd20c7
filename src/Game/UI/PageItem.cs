/*
 * A pooled page tile that shows a Picture's translated description and two textures: the package
 * image and the blurred cover. Each texture is loaded from its local file, or downloaded to that
 * path first if the file is missing. The texture loader reports finished textures through
 * LocalTextureLoaded. Once both textures have arrived, the item hides the loading indicator, fades
 * the texture container in and adds a tilt component. Language events refresh the description, and
 * drag events disable and re-enable the button through the color updater. resetItem restores the
 * default state, and both Recycle and ChangePicture call it before the item is pooled or
 * re-initialized.
 */
using UnityEngine;
using SmartLocalization;
using System.IO;
using Assets.Scripts.Shared.Engine;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using DLC.Downloader;
using DLC.Localization;
using System.Collections.Generic;
using System;
using Assets.Scripts.Shared;
using Game.UI.PagesBuilder;

namespace Game.UI
{
    public abstract class PageItem : MonoBehaviour, IMainPageItem, IHaveTexture
    {
        public UIWidget TexturesContainer = null;
        public UITexture blurTexture = null;
        public UITexture packageTexture = null;
        [SerializeField]
        protected GameObject loading;

        protected TextureLoader.CoverLoader coverLoader;
        protected Picture picture;
        public UILabel Description = null;
        protected BlackoutTextureColorUpdater colorUpdater;

        private Gyroscope.TiltAround gyroscopeManager = null;
        protected bool _textureLoaded = false;

        private bool blurTextureLoaded;
        private bool packageTextureLoaded;


        #region Public Propertyes

        public GameObject GameObject { get { return gameObject; } }
        public UITexture Texture { get { return packageTexture; } }

        public bool IsTextureLoaded
        {
            get { return _textureLoaded; }
        }

        /// <summary>
        /// coverLoader is only assigned in Init, so this property cannot be read before Init.
        /// </summary>
        public bool IsVisible { get { return coverLoader.Visible; } }

        public DateTime CreationDateTime
        {
            get
            {
                // With no picture this returns DateTime.MinValue instead of throwing.
                if(Picture!=null)
                {
                    return Picture.DateCreation;
                }
                else
                {
                    return DateTime.MinValue;
                }
            }
        }

        public Picture Picture { get { return picture; } }
        #endregion

        /// <summary>
        /// This is constant true. The blur cover is therefore always requested, and
        /// LocalTextureLoaded waits for both textures.
        /// </summary>
        private bool loadCover { get { return true; } }

        public virtual void Init(Picture picture)
        {
            // The picture is stored before LoadPageCovers runs, because initCover captures this
            // field to detect a later picture change.
            this.picture = picture;
            colorUpdater = GetComponent<BlackoutTextureColorUpdater>();
            coverLoader = GetComponent<TextureLoader.CoverLoader>();

            Description.text = this.picture.TranslatedDescription;
            LoadPageCovers();
            // Each Init subscribes again. ChangePicture calls resetItem, which unsubscribes,
            // before calling Init, so handlers are not added twice.
            subscribeListeners();
        }

        public void LoadPageCovers()
        {
            if (picture != null)
            {
                initCover(packageTexture, picture.TexturePath, picture.ExternalTexturePath);
                if (loadCover)
                {
                    initCover(blurTexture, picture.CoverPath, picture.ExternalCoverPath);
                }
                else
                {
                    blurTexture.gameObject.SetActive(false);
                }
            }
        }

        protected virtual void subscribeListeners()
        {
            LanguageManager.Instance.OnChangeLanguage += OnLanguageChanged;
            SmartLocalizationManager.OnLanguageUpdated += OnLanguageChanged;
            // The drag callbacks are assigned, not added, so any earlier drag handler on this
            // GameObject is replaced.
            UIEventListener.Get(gameObject).onDragStart = OnPictureDragStarted;
            UIEventListener.Get(gameObject).onDragEnd = OnPictureDragEnd;
        }

        protected virtual void unsubscribeListeners()
        {
            LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
            SmartLocalizationManager.OnLanguageUpdated -= OnLanguageChanged;
            UIEventListener.Get(gameObject).onDragStart = null;
            UIEventListener.Get(gameObject).onDragEnd = null;
        }

        protected virtual void OnPictureDragStarted(GameObject sender)
        {
            colorUpdater.DisableButton();
        }
        protected virtual void OnPictureDragEnd(GameObject sender)
        {
            colorUpdater.EnableButton();
        }

        protected virtual void OnLanguageChanged(LanguageManager lang)
        {
            if (picture != null)
            {
                Description.text = picture.TranslatedDescription;
            }
        }

        public virtual void UpdateCover()
        {
            if (picture != null)
            {
                LoadTexture(packageTexture, picture.TexturePath);
                LoadTexture(blurTexture, picture.CoverPath);
            }
        }

        private void LoadTexture(UITexture texture, string texturePath)
        {
            // this != null uses Unity's overloaded equality. A component that was destroyed before
            // a delayed call arrives skips the request. A missing local file is also skipped.
            if (this != null && texture != null && File.Exists(texturePath))
            {
                LocalTextureLoader.RequestTexture(this, texturePath, texture);
            }
        }


        protected virtual void initCover(UITexture texture, string texturePath, string externalTexturePath)
        {
            if (File.Exists(texturePath))
            {
                LoadTexture(texture, texturePath);
            }
            else
            {
                // The current picture is captured before the download starts. If the item has
                // since been given another picture, the finished download is not applied to the
                // wrong texture.
                Picture requestedPicture = picture;
                MonoDownloader.Instance.StartDownload(externalTexturePath, texturePath, task =>
                {
                    // A failed download leaves the default texture and the loading indicator in
                    // place.
                    if (task.IsSuccesfull && requestedPicture == picture)
                    {
                        LoadTexture(texture, texturePath);
                    }
                }
                );
            }
        }

        /// <summary>
        /// A texture with an empty name is destroyed. A named texture is only swapped for Unity's
        /// built-in black texture, so that texture object is left intact.
        /// </summary>
        protected virtual void disposeTexture(UITexture tex)
        {
            if (tex != null && tex.mainTexture != null)
            {
                if (string.IsNullOrEmpty(tex.mainTexture.name))
                {
                    Destroy(tex.mainTexture);
                }
                else
                {
                    tex.mainTexture = Texture2D.blackTexture;
                }
            }
        }

	    public virtual void Recycle()
	    {   
            resetItem();
            gameObject.Recycle();
	    }

	    public virtual void ChangePicture(Picture pictureSetPicture)
        {
            resetItem();
            Init(pictureSetPicture);
        }

        protected virtual void resetItem()
        {
            // Listeners are removed first, then textures are released, the load flags are cleared,
            // and the default texture and loading indicator are shown again.
            unsubscribeListeners();
            disposeTexture(packageTexture);
            disposeTexture(blurTexture);
            blurTextureLoaded = false;
            packageTextureLoaded = false;
            _textureLoaded = false;
            SetStandartTexture();
        }
        /// <summary>
        /// The loader passes the textures it has just filled. They are matched to this item's
        /// textures by GameObject name. The flags persist between calls, so the two textures can
        /// arrive in separate calls. For example, a first call with only the blur texture sets
        /// blurTextureLoaded and returns. A second call with the package texture completes the
        /// pair, hides the loading indicator and fades the container to alpha 1 over 0.3 seconds.
        /// </summary>
        public virtual void LocalTextureLoaded(List<UITexture> victims)
        {
            if (!blurTextureLoaded && loadCover)
            {
                blurTextureLoaded = blurTexture!=null && victims.Find(texItem => texItem.gameObject.name.Equals(blurTexture.gameObject.name)) != null;
            }
            if (!packageTextureLoaded)
            {
                packageTextureLoaded = packageTexture != null && victims.Find(texItem => texItem.gameObject.name.Equals(packageTexture.gameObject.name)) != null;
            }

            // && binds tighter than ||. Because loadCover is true, this reduces to requiring both
            // flags.
            _textureLoaded = blurTextureLoaded && packageTextureLoaded && loadCover || !loadCover && packageTextureLoaded;
            if(!_textureLoaded)
            {
                return;
            }
            if (this != null && loading != null)
            {
                loading.SetActive(false);
                TweenAlpha.Begin(TexturesContainer.cachedGameObject, 0.3f, 1, 0);
            }
            AddGyrocopeManagerToPackageTexture();
            
        }

        /// <summary>
        /// The tilt component is added only once per item. resetItem does not remove it, so it
        /// stays across recycling.
        /// </summary>
        public void AddGyrocopeManagerToPackageTexture()
        {
            if (gyroscopeManager == null)
            {
                gyroscopeManager = packageTexture.gameObject.AddComponent<Gyroscope.TiltAround>();
                gyroscopeManager.Init();
            }
        }

        public virtual void SetStandartTexture()
        {
            // Both textures share the same default background until their real textures load.
            Texture standartTexture = IOTDCoversLoader.DefaultPageBg;

            blurTexture.mainTexture = standartTexture;
            packageTexture.mainTexture = standartTexture;
            loading.SetActive(true);
        }

    }
}
