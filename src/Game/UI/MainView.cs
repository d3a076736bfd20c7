/*
 * Holds the scene references for the main screen (title, scroller, navigation and play buttons, My
 * Images controls, arrows, share/comments, the image-of-the-day mini-game widgets and the piggy
 * timer) as public fields assigned in the editor. Its only behaviour is a gallery-result event,
 * which other code raises through IsImageFromGalleryChosen.
 */
using System;
using Assets.Scripts.Shared.Engine.UI.Controls;
using Assets.Scripts.Shared.Engine.UI.ScrollPoints;
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;

namespace Game.UI
{
    public class MainView : Assets.Scripts.Shared.Engine.UI.ViewBase {

        #region Title
        public UILabel labelPackageName;
        #endregion

        #region Scroll
        public CenterOnChildScroller CenterOnChildScroller;
        public ScrollPointsManager ScrollPointsManager;
        public ClickableControl btnMorePackages;
        public ClickableControl btnOpenMyPackages;
        public ClickableControl btnSettings;
        #endregion

        #region Play
        [Header("Play")] 
        public GameObject difficultyOverlay;
        public ClickableControl btnPlay;
        public UILabel playLabel;
        #endregion

        #region MyPhoto
        /// <summary>
        /// Controls for adding photos from the gallery or camera and deleting them, laid out by
        /// buttonsTable.
        /// </summary>
        [Header("MyPhoto")]
        public UITable buttonsTable;
        public ClickableControl btnBack;
        public ClickableControl btnAddFromGallery;
        public ClickableControl btnAddFromCamera;
        public ClickableControl btnDelete;
        #endregion

        #region Arrows
        [Header("Arrows")]
        public ArrowsControls arrowControls; 
        public ClickableControl btnRightArrow;
        public ClickableControl btnLeftArrow; 
        #endregion

        #region Bottom
        public ClickableControl btnShare;
        public ClickableControl btnComments;
        public UISprite btnShareSprite;
        #endregion

        #region IOTDGame
        /// <summary>
        /// Image-of-the-day mini-game widgets: the current-package button, the play button and the
        /// panel showing the piece count.
        /// </summary>
        [Header("IOTDGame")]
        public global::UI.Views.MainView.CurrentIOTDPackageView btnIotdCurrentPackages;
        public GameObject btnPlayIOTDGame;
        public GameObject countPiecesIOTDGamePanel;
        public UILabel countPiecesIOTDGameLabel;
        #endregion

				#region CashBackAnimationField 
				[Header("CashBackAnimationField")]
				public PiggyTimerControl piggyControl;
				#endregion

        /// <summary>
        /// Starts with an empty handler, so raising the event with no subscribers does not throw a
        /// NullReferenceException.
        /// </summary>
        public event Action<string> OnImageFromGalleryChosen = (string a) => {
        };

        /// <summary>
        /// Passes the given string unchanged to every subscriber of OnImageFromGalleryChosen.
        /// </summary>
        public void IsImageFromGalleryChosen(string Sucsess)
        {
            OnImageFromGalleryChosen(Sucsess); 
        }
    }
}
