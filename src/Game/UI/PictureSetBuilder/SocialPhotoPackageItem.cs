/*
 * A fixed grid item for the social photo section. It shows a bundled texture and, when tapped,
 * returns to the main view and switches that view's builder to social pages.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using Game.UI.PagesBuilder;
using UnityEngine;

namespace Game.UI.PictureSetBuilder
{
    public class SocialPhotoPackageItem : CustomPackageItem, IHaveTexture
    {
        [SerializeField]
        private UITexture _texture;
        [SerializeField]
        private GameObject _loading;

        protected bool isTextureLoaded;

        public override void Init(PictureSet set, Action<PictureSet> clickCallback)
        {
            base.Init(set, clickCallback);
            // The spinner is shown and then hidden right away, because the default texture loads
            // synchronously from Resources.
            _loading.SetActive(true);
            loadDefaultTexture();
        }

        private void loadDefaultTexture()
        {
            _texture.mainTexture = Resources.Load<Texture>("Textures/Menu/SocialPhoto");
            _loading.SetActive(false);
        }

        protected override void onPackageClick(GameObject go)
        {
            // The app pops back to the main controller first and then swaps the builder there, so
            // the social pages fill the main view.
            NavigationController.PopViewControllerToView(typeof(MainController));
            MainController.ChangeBuilder(typeof(SocialPagesBuilder));
        }

        public override void Dispose()
        {

            if (_texture != null && _texture.mainTexture != null)
            {
                // Only a texture with an empty name is destroyed. The one loaded from Resources
                // keeps its asset name and is only unlinked.
                if (string.IsNullOrEmpty(_texture.mainTexture.name))
                {
                    NGUITools.Destroy(_texture.mainTexture);
                }
                _texture.mainTexture = null;
            }
            pictureSet = null;
            isTextureLoaded = false;
            base.Dispose();
        }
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
            get { return true; }
        }
    }
}
