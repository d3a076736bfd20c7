/*
 * Album tile for a regular picture set. Init shows the set's AvailableSize as the picture count,
 * so the set must be non-null. Clicks on the tile's GameObject pass the set to the click callback,
 * and Dispose removes that handler before base disposal.
 */
using System;
using UnityEngine;
using Assets.Scripts.Shared;
using DLC;

namespace Game.UI.PictureSetBuilder
{
    public class MyAlbumPackageItem : PackageItemUniversalBase, IComparableByPictureSetAlias
    {
        [SerializeField]
        public UILabel picturesCount;

        public override void Init(PictureSet set, Action<PictureSet> onPackagesClickCallback)
        {
            base.Init(set, onPackagesClickCallback);

            UIEventListener.Get(gameObject).onClick = onPackageClick;

            picturesCount.text = set.AvailableSize.ToString();
        }

        public override void Dispose()
        {
            UIEventListener.Get(gameObject).onClick = null;
            base.Dispose();
        }

        protected virtual void onPackageClick(GameObject go)
        {
            clickCallback.CallActionIfNotNull<PictureSet>(pictureSet);
        }
    }
}
