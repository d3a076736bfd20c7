/*
 * Sets up and manages one page item for an image-of-the-day picture, including an optional
 * countdown timer. Init stores the picture, fetches the colour updater and cover loader, sets the
 * description and subscribes listeners. It then either loads the covers or, for a blocked picture,
 * skips loading. Next it initialises the timer and subscribes to navigation changes, so that timer
 * visibility is checked again whenever the top view controller changes. resetItem undoes both the
 * timer and the subscription before the base reset runs.
 */
using System;
using Assets.Scripts.Shared.Engine.UI;

namespace Game.UI
{
    public class IOTDPageItem : PageItem
    {
        public IOTDTimerControl TimerControl;

        public override void Init(DLC.Picture picture)
        {
            this.picture = picture;
            colorUpdater = GetComponent<BlackoutTextureColorUpdater>();
            coverLoader = GetComponent<TextureLoader.CoverLoader>();
            Description.text = this.picture.TranslatedDescription;

            subscribeListeners();

            if (this.picture.isBlockedPicture)
            {
                loading.SetActive(false);
                _textureLoaded = true;
            }
            else
            {
                LoadPageCovers();
            }

            TimerControl.Init();
            updateTimerVisibility();
            // Paired with the unsubscription in resetItem; a pooled item that is reset without it
            // would keep reacting to navigation changes.
            NavigationController.OnViewControllerChanged += onViewControllerChanged; 
        }

        private void updateTimerVisibility()
        {
            // The timer shows only when all three hold: the timer is running, the main screen is
            // on top, and the picture's set can still be bought.
            TimerControl.StateTimer.SetActive(TimerControl.State == TIMER_STATE.TIMER_ACTIVE 
                                              && NavigationController.TopViewController.GetType() == typeof(MainController)
                                              && picture.PictureSet.CouldBePurchased);
        }

        private void onViewControllerChanged(Type obj)
        {
            updateTimerVisibility();
        }

        protected override void disposeTexture(UITexture tex)
        {
            // The base disposal runs only when the package texture exists and
            // IOTDCoversLoader.DisposeTexture returns false for it; if either reference is null,
            // nothing is disposed here.
            if (packageTexture != null && packageTexture.mainTexture != null
                && !IOTDCoversLoader.DisposeTexture(packageTexture.mainTexture))
            {
                base.disposeTexture(tex);
            }
        }

        protected override void resetItem()
        {
            TimerControl.Dispose();
            NavigationController.OnViewControllerChanged -= onViewControllerChanged;
            base.resetItem();
        }
    }
}
