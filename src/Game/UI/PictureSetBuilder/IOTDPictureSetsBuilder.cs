/*
 * Configures the generic set builder for daily puzzles. It filters sets with the daily-puzzle
 * predicate and orders item transforms newest creation first. It fills each spawned object's
 * IOTDPackageItem and routes that item's clicks to the builder's OnPackageClick.
 */
using System;
using Assets.Scripts.Shared;
using DLC;
using Game.UI.PictureSetBuilder.Predicates;
using UnityEngine;

namespace Game.UI.PictureSetBuilder
{
    public class IOTDPictureSetsBuilder : PictureSetBuilder
    {
        public IOTDPictureSetsBuilder() {}

        #region implemented abstract members of PictureSetBuilder

        override public System.Predicate<PictureSet> PickSetCondition
        {
            get
            {
                return PictureSetsPredicates.IOTDPredicate;
            }
        }

        override public Comparison<Transform> SortingComparision
        {
            get
            {
                return SortingComparison.SortByCreationPictureSetTimeReverse;
            }
        }

        override public IPictureSetItem FillItem(GameObject go, PictureSet set) 
        {
            // The object must carry an IOTDPackageItem; otherwise GetComponent yields null and the
            // Init call throws.
            IOTDPackageItem item = go.GetComponent<IOTDPackageItem>();
            item.Init(set, onPackageClick);
            return item;
        }

        private void onPackageClick(PictureSet pictureSet)
        {
            OnPackageClick.CallActionIfNotNull(pictureSet);
        }
        #endregion
    }
}
