/*
 * Fills the picture-sets grid with the user's own sets. Build first spawns a fixed my-photos item
 * and a more-puzzles item from the pool. It then hands the sets chosen by the my-picture-sets
 * predicate to the base build. Regular sets become MyPictureSetsItem entries whose clicks are
 * forwarded to OnPackageClick, while the two special items get callbacks that do nothing.
 */
using System;
using System.Collections;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using Game.UI.PictureSetBuilder.Predicates;
using UnityEngine;

namespace Game.UI.PictureSetBuilder
{
    public class MyPictureSetsBuilder : PictureSetBuilder, IMyPicturesSetsBuilder {

        public override Predicate<PictureSet> PickSetCondition {
            get { return PictureSetsPredicates.MyPictureSetsPredicate; }
        }

        /// <summary>
        /// The empty override replaces the base step, so this builder does no centering setup.
        /// </summary>
        protected override void initCenterOnChild() { }

        public void Build(OrderedMap<string, PictureSet> pictureSets)
        {
            // Both special items are spawned and added to BuildedItems before the base build
            // creates the regular set items.
            createMyPhotoItem();
            createMorePuzzlesItem();
            base.Build(pictureSets, centeredPictureSet);
        }

        private void createMyPhotoItem() {
            GameObject go = ((CustomPackagesPool)packagesPool).SpawnMyPictureSetsPhotoPackage(grid.transform);
            MyPhotoPackageItem item = go.GetComponent<MyPhotoPackageItem>();

            item.Init(Content.MyImages, pictureSet => { });
            item.Alias = "AAA";
            BuildedItems.Add(item);
        }

        private void createSocialPhotoItem()
        {
            if (!FeatureManager.sharedInstance.IsShowSharedSection)
            {
                return;
            }

            GameObject go = ((CustomPackagesPool)packagesPool).SpawnSocialPhotoPackage(grid.transform);
            SocialPhotoPackageItem item = go.GetComponent<SocialPhotoPackageItem>();

            item.Init(Content.SocialPictureSet, pictureSet => { });
            item.Alias = "AAB";
            BuildedItems.Add(item);
        }

        private void createMorePuzzlesItem() {
            GameObject go = ((CustomPackagesPool)packagesPool).SpawnMyPictureSetsMorePuzzlesPackage(grid.transform);
            MorePuzzlesPackageItem item = go.GetComponent<MorePuzzlesPackageItem>();

            item.Init(null, pictureSet => { });
            item.Alias = "ZZZ";
            BuildedItems.Add(item);
        }

        public override IPictureSetItem FillItem(GameObject go, PictureSet set)
        {
            MyPictureSetsItem item = go.GetComponent<MyPictureSetsItem>();
            item.Init(set, onPackageClick);
            return item;
        }

        protected override IEnumerator RepositionCoroutine()
        {
            // Waiting for the end of the frame lets the newly spawned items exist before the grid
            // lays them out and the scroll view resets.
            yield return new WaitForEndOfFrame();
            grid.Reposition();
            scrollView.ResetPosition();
        }

        private void onPackageClick(PictureSet pictureSet)
        {
            // Raises OnPackageClick with the clicked set, but only when something has subscribed.
            OnPackageClick.CallActionIfNotNull(pictureSet);
        }
    }
}
