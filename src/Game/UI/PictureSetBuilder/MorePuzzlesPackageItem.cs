/*
 * Tile that opens the store as a pop-up when clicked, unless a StoreViewController is already on
 * top. Its GameObject is renamed before the base Init runs.
 */
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using System;
using UnityEngine;

namespace Game.UI.PictureSetBuilder
{
    public class MorePuzzlesPackageItem : CustomPackageItem
    {
        public override void Init(PictureSet set, Action<PictureSet> clickCallback)
        {
            gameObject.name = "ZZZzzz";
            base.Init(set, clickCallback);

        }

        protected override void onPackageClick(GameObject go)
        {
            if (!(NavigationController.TopViewController is StoreViewController))
            {
                NavigationController.PushViewControllerPopUp(new StoreViewController(false));
            }
        }
    }
}
