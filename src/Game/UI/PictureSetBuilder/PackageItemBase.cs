/*
 * Adds a picture-count label to the shared package item; Init lets the base bind the set first,
 * then writes the set's size.
 */
using System;
using DLC;
using UnityEngine;

namespace Game.UI.PictureSetBuilder
{
    public abstract class PackageItemBase : PackageItemUniversalBase
    {
        [SerializeField] protected GameObject nameBg;
        [SerializeField] protected UILabel labelPicturesCount;

        public override void Init(PictureSet set, Action<PictureSet> clickCallback)
        {
            base.Init(set, clickCallback);
            labelPicturesCount.text = pictureSet.Size.ToString();
        }
    }
}
