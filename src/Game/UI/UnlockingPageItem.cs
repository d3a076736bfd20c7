/*
 * Adds purchase state to a page item. After the base Init, it refreshes the set's purchase status.
 * For an unbought picture, it initializes the not-purchased behaviour and listens for view
 * controller changes. Unlocking, buying and the bought notification are all passed to that
 * behaviour. resetItem unsubscribes and disposes it before the base reset.
 */
using System;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;
using Utils.Timer;

namespace Game.UI
{
    public abstract class UnlockingPageItem : PageItem, ICanUnlockingPageItem
    {
        [SerializeField]
        private BehaviorNotPurchasedPicture _behaviorNotBougth;

        public bool IsBought { get { return picture.IsBought(); } }

        public override void Init(DLC.Picture picture)
        {   
            base.Init(picture);
            // Purchase status is refreshed before IsBought is read, so the check sees the current
            // state.
            this.picture.PictureSet.UpdatePurchaseStatus();
            
            if(!IsBought)
            {
                _behaviorNotBougth.Init(this, picture);
                NavigationController.OnViewControllerChanged += onViewControllerChanged;
            }
        }

        private void onViewControllerChanged(Type obj)
        {
            // The overlay is shown only while MainController is active and the picture is still
            // unbought.
            _behaviorNotBougth.gameObject.SetActive(obj == typeof(MainController) && !IsBought);
        }

        public UnlockPictureTimer MarkAsUnlocking()
        {
            return _behaviorNotBougth.MarkAsUnlocking();
        }

        public void BuyPicture()
        {
            _behaviorNotBougth.BuyPicture();
        }

        public void OnBought()
        {
            _behaviorNotBougth.Dispose();
        }

        protected override void resetItem()
        {
            // Unsubscribing here pairs with the subscription in Init, because ChangePicture and
            // Recycle both go through resetItem.
            NavigationController.OnViewControllerChanged -= onViewControllerChanged;
            _behaviorNotBougth.Dispose();
            base.resetItem();
        }
    }
}
