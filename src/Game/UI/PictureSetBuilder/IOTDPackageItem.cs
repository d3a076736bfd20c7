/*
 * Renders one daily-puzzle set as a tile. Init runs the base setup, hides the loading indicator
 * and the package name, and shows the translated set name in its own label. It also routes clicks
 * to the supplied callback and sets the lock ribbon from the purchase status. The cover is not
 * downloaded; a per-month texture and tint are used instead, and a language change rewrites the
 * label.
 */
using System;
using DLC;
using SmartLocalization;
using UnityEngine;

namespace Game.UI.PictureSetBuilder
{
    public class IOTDPackageItem : PackageItemBase, Assets.Scripts.Shared.IComparableByCreationDate
    {
        [SerializeField] private UILabel labelDailyPuzzle;
        public GameObject _ribonnIOTDLocked;

        public DateTime CreationDateTime
        {
            // Returns DateTime.MinValue while no set is bound, so reading the date before Init
            // does not throw.
            get { return pictureSet != null ? pictureSet.DateCreation : DateTime.MinValue; }
        }

        public override void Init(PictureSet set, Action<PictureSet> clickCallback)
        {
            base.Init(set, clickCallback);

            loadingGo.SetActive(false);
			
			labelDailyPuzzle.cachedGameObject.SetActive(true);
			labelDailyPuzzle.text = pictureSet.TranslatedName;
			 
            packageName.cachedGameObject.SetActive(false);
            UIEventListener.Get(gameObject).onClick = onPackageClick;

            updatePurchaseStatus();
        }

        protected override void initCover()
        {
            // The cover and tint are picked by the month of the set's start date; for example, a
            // set starting in March gets month 3's cover. The texture counts as loaded at once
            // because nothing is fetched.
            packageTexture.mainTexture = IOTDCoversLoader.GetMonthCover(pictureSet.DateFrame.StartDate.Month);
            packageTexture.color = IOTDCoversLoader.GetMonthColor(pictureSet.DateFrame.StartDate.Month);
            isTextureLoaded = true;
        }

        public void updatePurchaseStatus()
        {
            pictureSet.UpdatePurchaseStatus();
            // The ribbon is shown when the refreshed status says the set can still be bought.
            _ribonnIOTDLocked.SetActive(pictureSet.CouldBePurchased); 
		}

        private void onPackageClick(GameObject go)
        {
            clickCallback.CallActionIfNotNull(pictureSet);
        }

        public void Dispose()
        {
            // Clears the handler set in Init, so the tile object no longer forwards clicks to the
            // old callback.
            UIEventListener.Get(gameObject).onClick = null;
        }

        protected override void OnLanguageChanged(LanguageManager lan)
        {
            if (pictureSet != null)
                labelDailyPuzzle.text = pictureSet.TranslatedName;
        }
    }
}
