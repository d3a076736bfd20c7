/*
 * One tile in the user's picture-sets grid, which picks a default, started, waiting or
 * waiting-and-started look. CheckState works out the state from saved-games counts and from any
 * active unlock timer on the set's pictures. UpdateState then turns every sub-view off and
 * switches on the ones that match. The WaitStateView children call ChangeBackgroundSprite to tint
 * the tile when a wait has finished.
 */
using System;
using System.Collections.Generic;
using DLC;
using SavedGames.Utils;
using UI.Views.MyPictureSetsView.MyPictureSetView;
using Utils.Timer;

namespace Game.UI.PictureSetBuilder
{
    public class MyPictureSetsItem : MyAlbumPackageItem
    {
        public UnityEngine.GameObject DefaultPictureSet;
        public StartedStateView StatedPictureSet;
        public global::UI.Views.MyPictureSetsView.MyPictureSetView.WaitStateView WaitPictureSet;
        public StartedStateView StatedAndAnythingPictureSet;
        public global::UI.Views.MyPictureSetsView.MyPictureSetView.WaitStateView WaitAndStartedPictureSet;
        public UISprite FrameSprite;
        public UISprite BackgroundSprite;

        private StateMyPictureSet state = StateMyPictureSet.Default;

        public override void Init(PictureSet set, Action<PictureSet> onPackagesClickCallback)
        {
            base.Init(set, onPackagesClickCallback);
            ChangeBackgroundSprite(false);
            WaitPictureSet.Init(false, set, this);
            WaitAndStartedPictureSet.Init(false, set, this);
            CheckState();
        }

        private void CheckState()
        {
            state = StateMyPictureSet.Default;
            // Example: with two started saves and one picture under an active unlock timer, the
            // state goes from Default to isStarted and then to isWaitAndIsStarted.
            if (SavedGamesLoader.CountStarted(pictureSet.Alias) > 0)
            {
                state = StateMyPictureSet.isStarted;
            }

            if (FindLockPicture())
            {
                if (state == StateMyPictureSet.isStarted)
                {
                    state = StateMyPictureSet.isWaitAndIsStarted;
                }
                else
                {
                    state = StateMyPictureSet.isWait;
                }
            }
            UpdateState();
        }

        private bool FindLockPicture()
        {
            // With picture locking switched off, a set never counts as waiting.
            if (!Constants.PICTURE_LOCK_IS_ENABLE)
            {
                return false;
            }

            // Stops at the first picture with an active unlock timer. A set with no pictures is
            // not waiting.
            foreach (Picture picture in pictureSet.Pictures)
            {
                UnlockPictureTimer timer = TimerManager.UnlockPictureTimerFinder.FindSameActiveTimer(picture.SingleID);
                if (timer != null)
                {
                    return true;
                }
            }
            return false;
        }

        private void UpdateState()
        {
            // Every sub-view is reset first, so nothing from an earlier call stays visible.
            WaitPictureSet.ChangeState(false);
            WaitAndStartedPictureSet.ChangeState(false);
            StatedAndAnythingPictureSet.ChangeState(false);
            DefaultPictureSet.SetActive(true);
            StatedPictureSet.ChangeState(false);

            switch (state)
            {
                case StateMyPictureSet.Default:
                    // Only the default state writes the plain available count. Other states leave
                    // the label unchanged unless the finished check below rewrites it.
                    picturesCount.text = pictureSet.AvailableSize.ToString();
                    break;
                case StateMyPictureSet.isStarted:
                    StatedPictureSet.ChangeState(true);
                    break;
                case StateMyPictureSet.isWait:
                    WaitPictureSet.ChangeState(true);
                    break;
                case StateMyPictureSet.isWaitAndIsStarted:
                    StatedAndAnythingPictureSet.ChangeState(true);
                    WaitAndStartedPictureSet.ChangeState(true);
                    break;
            }

            // Any finished save switches the label to finished over available, whatever the state.
            // For example, 3 finished out of 12 reads "3/12".
            if (SavedGamesLoader.CountFinished(pictureSet.Alias) > 0)
            {
                DefaultPictureSet.SetActive(true);
                picturesCount.text = string.Format("{0}/{1}", SavedGamesLoader.CountFinished(pictureSet.Alias), pictureSet.AvailableSize);
            }
        }

        public override void LocalTextureLoaded(List<UITexture> victims)
        {
            // Unity's overloaded equality makes this false for a destroyed item, so a late texture
            // callback does not touch a dead loading object.
            if (this != null && loadingGo != null)
            {
                loadingGo.SetActive(false);
            }

            isTextureLoaded = true;
        }

        public void ChangeBackgroundSprite(bool isCompleteWait)
        {
            // The pink frame and background mark a set whose wait is complete. Passing false
            // restores the normal sprites.
            if (isCompleteWait)
            {
                FrameSprite.spriteName = "Frame_pink";
                BackgroundSprite.spriteName = "bg_pink";
            }
            else
            {
                FrameSprite.spriteName = "Frame";
                BackgroundSprite.spriteName = "bg_settings";
            }
        }
    }
}
