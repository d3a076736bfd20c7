/*
 * Builds the scrolling pages for an image-of-the-day picture set and drives the mini-game section
 * below them. If no such set exists in DLC.Content, a popup is shown and OnBuilded(false) is
 * reported. Otherwise Build updates the game widgets, adds the pictures that pass a filter and
 * starts repositioning. The repositioning coroutine centres the view and waits up to five seconds
 * for the selected page's texture behind a loading overlay. It then calls OnBuilded(true), which
 * removes the overlay and enables or disables scrolling depending on whether the set can still be
 * bought. Init must run first, because almost every method reads _mainIotdArgs; Dispose sets it
 * back to null.
 */
using System;
using System.Collections;
using Game.UI;
using Game.UI.PagesBuilder;
using TextureLoader;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using PictureOfTheDayGame;
using UnityEngine;
using Utils.Timer;
using Debug = UnityEngine.Debug;

namespace Game.UI.PagesBuilder
{
    public class IOTDPagesBuilder : PagesBuilder
    {
        /// <summary>
        /// Upper bound, in seconds, on how long waitingLoadingTexture keeps the loading overlay up
        /// while waiting for the selected texture.
        /// </summary>
        private const float LoadingTextureTimeout = 5f;
        private const float ShowingVertushokDelay = 1f;

        private MainIOTDArgs _mainIotdArgs;

        public override bool IsCanPlay
        {
            // Play is allowed whenever the selected page's picture is not blocked.
            get
            {
                return !SelectedPageItem.Picture.isBlockedPicture;
            }
        }

        public override Type BuilderType
        {
            get { return typeof(IOTDPagesBuilder); }
        }

        public override void Init(MainBuilderArgsBase args)
        {
            // The cast throws InvalidCastException if the builder is given arguments of any other
            // type.
            _mainIotdArgs = (MainIOTDArgs) args;
            base.Init(_mainIotdArgs);
        }

        public override void Build()
        {
            var imageOfTheDayPictureSet = DLC.Content.ImageOfTheDayPictureSet;
            if (imageOfTheDayPictureSet == null)
            {
                buildFailed();
                return;
            }

            UpdateButtonVisible(imageOfTheDayPictureSet);

            Build(imageOfTheDayPictureSet);
        }

        public override void BuildHidden(DLC.PictureSet pictureSet = null)
        {
            // Fails only when no set is passed and the content has no image-of-the-day set to fall
            // back on.
            if (pictureSet == null && DLC.Content.ImageOfTheDayPictureSet == null)
            {
                buildFailed();
                return;
            }

            base.BuildHidden(pictureSet);
        }

        private void buildFailed()
        {
            // Pressing OK in the popup pops the current view controller, leaving the screen that
            // had nothing to show.
            NavigationController.PushViewControllerPopUp(
                new PopUpOKViewViewController(Constants.IOTD_NOT_AVAILABLE_TITLE, Constants.IOTD_NOT_AVAILABLE_MSG,
                    NavigationController.PopViewController));
            OnBuilded(false);
        }

        private void updateCountPiecesText()
        {
            _mainIotdArgs.countPiecesIOTDGameLabel.text = Singleton<PictureOfTheDayGameManager>.Instance.CountPieces.ToString();
        }

        private void OffGameSection()
        {
            _mainIotdArgs.btnIotdCurrentPackages.gameObject.SetActive(false);
            _mainIotdArgs.countPiecesIOTDGamePanel.SetActive(false);
            // Clearing the click handlers means the hidden buttons cannot fire a stale purchase or
            // game callback if they are shown again later.
            UIEventListener.Get(_mainIotdArgs.btnIotdCurrentPackages.gameObject).onClick = null;
            _mainIotdArgs.btnPlayIOTDGame.SetActive(false);
            UIEventListener.Get(_mainIotdArgs.btnPlayIOTDGame).onClick = null;
        }

        private void UpdateButtonVisible(DLC.PictureSet pictureSet)
        {
            // Availability is recomputed for this set before GameIsAvaliable is read below.
            Singleton<PictureOfTheDayGameManager>.Instance.UpdateAvaliable(pictureSet);
            
            // This is a reference comparison: the game section appears only for the very set
            // object held in DLC.Content, and any other set hides it.
            if (pictureSet == DLC.Content.ImageOfTheDayPictureSet)
            {
                if (Singleton<PictureOfTheDayGameManager>.Instance.GameIsAvaliable)
                {
                    _mainIotdArgs.DifficultyStatisticsRotation.HideView();
                    _mainIotdArgs.DifficultyStatisticsWithoutRotate.HideView();
                    _mainIotdArgs.btnIotdCurrentPackages.gameObject.SetActive(true);
                    _mainIotdArgs.btnIotdCurrentPackages.Init(pictureSet);
                    UIEventListener.Get(_mainIotdArgs.btnIotdCurrentPackages.gameObject).onClick = tryToBuy;
                    _mainIotdArgs.btnPlayIOTDGame.SetActive(true);
                    UIEventListener.Get(_mainIotdArgs.btnPlayIOTDGame).onClick = openIOTDGame;
                    _mainIotdArgs.countPiecesIOTDGamePanel.SetActive(true);
                    updateCountPiecesText();
                }
                else
                {
                    OffGameSection();
                }
            }
            else
            {
                OffGameSection();
            }
        }

        public override void Build(DLC.PictureSet pictureSet)
        {
            BuildedSet = pictureSet;
            BuildedSet.UpdatePurchaseStatus();

            UpdateButtonVisible(pictureSet);

            // Non-image-of-the-day sets keep a picture when locked pictures are not hidden, when
            // it is free, or when its own set is paid and no longer purchasable. Image-of-the-day
            // sets keep today's picture and previous pictures, keep everything in the set aliased
            // "DefaultImageOfTheDay", and keep everything once the set is paid and not
            // purchasable. For example, in a HideLocked set, a paid picture whose set can still be
            // bought is skipped.
            for (var i = 0; i < pictureSet.Pictures.Length; i++)
            {
                var pic = pictureSet.Pictures[i];

                if (
                    (!pictureSet.IsImageOfTheDay && (!pictureSet.HideLocked || pic.IsFree || (pictureSet.HideLocked && pic.PictureSet.IsPaid && !pic.PictureSet.CouldBePurchased))) ||
                    (pictureSet.IsImageOfTheDay && (pic.IsActiveTodayForImageOFTheDay || pictureSet.Alias.Equals("DefaultImageOfTheDay") || pic.IsPrevPictureForImageOftheDay || (pictureSet.IsPaid && !pictureSet.CouldBePurchased)))
                    )
                {
                    AddItem(pic);
                }
            }

            // Makes the grid fully visible before repositioning.
            uiWidget.alpha = 1f;
            Reposition();
        }

        private void openIOTDGame(GameObject sender)
        {
            // The tutorial popup is shown only while the setting is missing or true. The flag is
            // cleared as soon as the popup is pushed, and in that case the mini-game starts from
            // the popup's OK callback.
            if (SettingsManager.GetBoolean("PlantGrowingGameFirstRun", true))
            {
                NavigationController.PushViewControllerPopUp(
                    new PopUpOKViewViewController(
                        SmartLocalization.LanguageManager.Instance.GetTextValue("GrowingPlant.TutorialHeader"),
                        SmartLocalization.LanguageManager.Instance.GetTextValue("GrowingPlant.Tutorial"), ()=>
                        {
                            Singleton<ManagerMiniGame>.Instance.StarMiniGame("PlantGrowing",
                                ActionFinishGame);
                        }));
                SettingsManager.SetBoolean("PlantGrowingGameFirstRun", false);
            } 
            else
            {
                Singleton<ManagerMiniGame>.Instance.StarMiniGame("PlantGrowing", ActionFinishGame);
            }                               
        }

        public void ActionFinishGame(int score)
        {
        }

        public override void Rebuild(DLC.PictureSet pictureSet)
        {
            // Null input leaves the current pages unchanged.
            if (pictureSet == null)
            {
                return;
            }

            pictureSet.UpdatePurchaseStatus();
            UpdateButtonVisible(pictureSet);
            base.Rebuild(pictureSet);
        }

        protected override IMainPageItem SpawnItem()
        {
            return pagesPool.Spawn(grid.transform).GetComponent<IOTDPageItem>();
        }

        public override void AddItem(DLC.Picture picture)
        {
            var item = SpawnItem();

            item.Init(picture);
            buildedItems.Add(item);
        }

        protected override IEnumerator RepositionCoroutine()
        {
            // Centring is blocked while the layout is still being repositioned and is re-enabled
            // just before centerOnCurrent, so it runs against final positions.
            _isCenterOnPossible = false;
            yield return repositionUI();
            _isCenterOnPossible = true;
            centerOnCurrent();

            // Waits for the frame to finish before checking the selected texture; OnBuilded(true)
            // fires only after that wait.
            yield return new WaitForEndOfFrame();
            yield return waitingLoadingTexture();

            OnBuilded(true);
        }

        /// <summary>
        /// Does nothing when the selected page is not an IHaveTexture or is already loaded.
        /// Otherwise, on the first pass the builder is hidden and a loading overlay is pushed once.
        /// Polling then continues each frame until the texture loads or LoadingTextureTimeout
        /// passes: a texture ready after 2 s ends the loop at 2 s, while one that never loads ends
        /// it at 5 s. The builder is shown again afterwards, and OnBuilded removes the overlay.
        /// </summary>
        private IEnumerator waitingLoadingTexture()
        {
            var item = SelectedPageItem as IHaveTexture;
            if (item != null && !item.IsTextureLoaded)
            {
                float startTime = Time.time;
                var vertushokShowed = false;
                while (!item.IsTextureLoaded && startTime + LoadingTextureTimeout > Time.time)
                {
                    if (!vertushokShowed)
                    {
                        uiWidget.alpha = 1f;
                        MainController.HideCurrentBuilder();
                        NavigationController.PushViewControllerPopUp(new LoadingOverlayViewController());
                        vertushokShowed = true;
                    }

                    yield return null;
                }

                MainController.ShowCurrentBuilder();
            }
        }

        public override void OnBuilded(bool isSuccess)
        {
            if (isSuccess)
            {
                updateScrollEnabling();
            }
            // The overlay is popped only if it is still on top, so some other popup pushed
            // meanwhile is not closed by mistake.
            if (NavigationController.TopViewController.GetType() == typeof(LoadingOverlayViewController))
            {
                NavigationController.PopViewController();
            }

            base.OnBuilded(isSuccess);
        }

        /// <summary>
        /// A set that can still be bought cannot be scrolled freely: the scroller's own arrow
        /// listeners are removed and both arrows call tryToBuy instead. Otherwise the tryToBuy
        /// handlers are removed and the scroller's listeners are restored.
        /// </summary>
        private void updateScrollEnabling()
        {
            scrollView.enabled = !BuildedSet.CouldBePurchased;

            if (BuildedSet.CouldBePurchased)
            {
                _mainIotdArgs.scroller.RemoveButtonsListeners();
                UIEventListener.Get(_mainIotdArgs.scroller.btnScrollLeft).onClick += tryToBuy;
                UIEventListener.Get(_mainIotdArgs.scroller.btnScrollRight).onClick += tryToBuy;
            }
            else
            {
                UIEventListener.Get(_mainIotdArgs.scroller.btnScrollLeft).onClick -= tryToBuy;
                UIEventListener.Get(_mainIotdArgs.scroller.btnScrollRight).onClick -= tryToBuy;
                _mainIotdArgs.scroller.AddButtonsListeners();
            }
        }

        public override void Dispose()
        {
            // Restores scrolling and detaches the purchase handlers before _mainIotdArgs is
            // cleared, because those steps still need its references.
            scrollView.enabled = true;
            UIEventListener.Get(_mainIotdArgs.scroller.btnScrollLeft).onClick -= tryToBuy;
            UIEventListener.Get(_mainIotdArgs.scroller.btnScrollRight).onClick -= tryToBuy;
            OffGameSection();
            _mainIotdArgs = null;
            base.Dispose();
        }

        private void tryToBuy(GameObject sender = null)
        {
            
        }

        private void onPackagePurchased(string ProductID)
        {
            var purchasedPackage = DLC.Content.GetPictureSetByProductID(ProductID);

            if (purchasedPackage != null && purchasedPackage.IsImageOfTheDay)
            {
                Debug.Log("IMAGE OF THE DAY PURCHASED");
                BuildedSet.UpdatePurchaseStatus();
                Rebuild(BuildedSet);
                if (purchasedPackage.DateFrame.IsActive)
                {
                    TimerManager.IotdTimer.Stop();
                }
                updateScrollEnabling();
            }  
        }

        /// <summary>
        /// If any built picture is blocked, the view centres on the first unblocked one: for items
        /// [blocked, free, free] that is the second item, and Find returns null when every item is
        /// blocked. With no blocked pictures, it centres on the last played picture.
        /// </summary>
        protected virtual void centerOnCurrent()
        {
            var blPictures = buildedItems.FindAll(x => x.Picture.isBlockedPicture == true).Count;
            if (blPictures > 0)
            {
                var pictureItem = buildedItems.Find(x => x.Picture.isBlockedPicture == false);
                centerOnItem(pictureItem);
            }
            else 
            {
                centerOnLastPlayed();
            }
        }
    }   
}
