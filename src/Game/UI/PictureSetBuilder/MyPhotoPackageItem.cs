/*
 * Tile that opens the user's own photos. Init shows the loading indicator, assigns a texture
 * bundled in Resources and then hides the indicator again. A click returns to MainController and
 * switches it to MyImagesPagesBuilder. Dispose releases the texture and resets the item's state
 * before the base disposal.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using UnityEngine;

using Game.UI.PagesBuilder;
using Game.UI.PictureSetBuilder;

namespace Game.UI.PictureSetBuilder
{
    public class MyPhotoPackageItem : CustomPackageItem, IHaveTexture
    {
        [SerializeField]
        private UITexture _texture;

        [SerializeField]
        private GameObject _loading;

        [SerializeField]
        private UILabel _labelBtn;

        /// <summary>
        /// Set only by LocalTextureLoaded and reset by Dispose. Init does not set it, because the
        /// default texture is assigned directly.
        /// </summary>
        protected bool isTextureLoaded = false;

        public override void Init(PictureSet set, Action<PictureSet> clickCallback)
        {
            base.Init(set, clickCallback);
			_loading.SetActive(true);
            setBtnText(set);
            loadDefaultTexture();
        }

        private void setBtnText(PictureSet set)
        {
            if (_labelBtn == null) return;
        }

        private void loadDefaultTexture()
        {
            _texture.mainTexture = Resources.Load<Texture>("Textures/Menu/MyPhoto");
            _loading.SetActive(false);
        }

        protected override void onPackageClick(GameObject go)
        {
            NavigationController.PopViewControllerToView(typeof(MainController));
			MainController.ChangeBuilder(typeof(MyImagesPagesBuilder),null);
        }

        public override void Dispose()
        {
            // Only a texture whose name is null or empty is destroyed. A texture with a non-empty
            // name is only unreferenced.
            if (_texture != null && _texture.mainTexture != null)
            {
                if (String.IsNullOrEmpty(_texture.mainTexture.name))
                {
                    NGUITools.Destroy(_texture.mainTexture);
                }

                _texture.mainTexture = null;
            }

            pictureSet = null;
            isTextureLoaded = false;

            base.Dispose();
        }

        /// <summary>
        /// Marks the texture as loaded and hides the loading indicator whichever textures are
        /// passed in.
        /// </summary>
        public virtual void LocalTextureLoaded(List<UITexture> victims)
        {
            isTextureLoaded = true;
            _loading.SetActive(false);
        }

        public virtual bool IsTextureLoaded
        {
            get { return isTextureLoaded; }
        }

        public virtual bool IsVisible
        {
            get
            {
                return true;
            }
        }
    }
}
