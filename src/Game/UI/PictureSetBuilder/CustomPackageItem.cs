/*
 * Base for a clickable tile bound to a PictureSet. Init stores the set, caches the GameObject and
 * routes its click to the subclass's onPackageClick. Dispose unhooks the click, recycles the
 * object to its pool and clears the cached reference, so Init must come before Dispose. After
 * Dispose, GameObject returns null.
 */
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine;
using DLC;
using System;
using UnityEngine;

namespace Game.UI.PictureSetBuilder
{
    public abstract class CustomPackageItem : MonoBehaviour, IPictureSetItem, IComparableByCreationDate, IComparableByPictureSetAlias
    {
        private string _alias = string.Empty;
        public DateTime CreationDateTime { get; private set; }

        public virtual string Alias {
            get
            {
                return _alias;
            }
            set
            {
                _alias = value;
            }
        }
 
        public Transform Transform
        {
            get
            {
                return transform;
            }
        }

        public GameObject GameObject
        {
            get
            {
                return _cachedGameObject;
            }
        }

        private GameObject _cachedGameObject;
        protected PictureSet pictureSet;

        /// <summary>
        /// Defaults to true; subclasses may override it.
        /// </summary>
        public virtual bool IsTextureLoaded
        {
            get
            {
                return true;
            }
        }

        public virtual void Init(PictureSet set, Action<PictureSet> clickCallback)
        {
            pictureSet = set;
            _cachedGameObject = gameObject;
            UIEventListener.Get(_cachedGameObject).onClick = onPackageClick;
        }

        protected abstract void onPackageClick(GameObject go);

        public virtual void Dispose()
        {
            UIEventListener.Get(_cachedGameObject).onClick = null;
            _cachedGameObject.Recycle();
            _cachedGameObject = null;
        }

        /// <summary>
        /// Empty by default; subclasses may override it to refresh their cover.
        /// </summary>
        public virtual void UpdateCover()
        {
            
        }
    }
}
