/*
 * Base controller that opens a picture set in the main screen. BuildPictureSet pops back to
 * MainController, records the picture index and builds the set. It returns null if MainController
 * is not on top.
 */
using System;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace Game.UI
{
    public class DownloadableViewController : Assets.Scripts.Shared.Engine.UI.ViewControllerBase
    {
        protected DownloadableViewController(Type type) : base(type)
        {
        }

        protected MainController BuildPictureSet(DLC.PictureSet set, int pictureIndexToShow = 0)
        {
            NavigationController.PopViewControllerToView(typeof(MainController));

            var mController = NavigationController.TopViewController as MainController;
            if (mController != null)
            {
                GameState.LastUsedPictureIndex = pictureIndexToShow;
                mController.BuildPictureSet(set, pictureIndexToShow);
            }

            return mController;
        }
    }
}
