/*
 * Controls the pause popup, which shows the piece count and the rotation state and offers a share
 * button. The constructor creates the view from a prefab, and OnViewCreation wires the share
 * button. Show and hide prepare and clear the listeners on the share button and the overlay.
 * Closing goes through one PopView: it fades the view out, and when the fade ends it resumes the
 * statistics timer and pops the controller. If share was pressed, it then starts sharing.
 */
using PuzzleGame.Game.Piece;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using static Assets.Scripts.Shared.Engine.UI.Conditions.ViewConditions;
using Assets.Scripts.Shared.Engine.UI.Controls;
using static Assets.Scripts.Shared.Engine.UI.Controls.ViewControlState;
using Assets.Scripts.Shared.Statistics;
using UnityEngine;

namespace Game.UI
{
    public class GamePausedViewController : ViewControllerBase
    {
        /// <summary>
        /// Set by the share button so the fade-out callback knows to share after closing.
        /// </summary>
        private bool shareImage = false;

        public GamePausedViewController() : base(typeof(GamePausedViewController))
        {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.GAME_PAUSED_VIEW));
            _gamePausedView = viewObject.GetComponent<GamePausedView>();
        }

        GamePausedView _gamePausedView;
        public override void OnViewCreation()
        {
            base.OnViewCreation();

            InitControls();
        }

        void InitControls()
        {
            _gamePausedView.btnShareImage
                .AddTransaction(
                    new AlwaysTrue(),
                    new Visible())
                .AddClickAction(OnShareImageButtonClick);

            SetViewControls(new ClickableControl[]
            {
                _gamePausedView.btnShareImage
            });
        }

        public override void HandleBackAction()
        {
            PopView();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();

            _gamePausedView.btnShareImage.SubscribeListener();
            // Tapping the dim overlay closes the popup, the same as Back.
            UIEventListener.Get(_gamePausedView.btnOverlay).onClick = OnBtnOverlayClick;

            _gamePausedView.labelCountPieces.text = GameState._GetNumbersPiecesCount(GameState.Mode).ToString();
            _gamePausedView.labelRottationOff.gameObject.SetActive(!PieceRotation.IsRotationEnabled);
            _gamePausedView.labelRotationOn.gameObject.SetActive(PieceRotation.IsRotationEnabled);

            // Shows the Android share icon and hides the iOS one, on every platform.
            _gamePausedView.iconSharingAndroid.SetActive(true);
            _gamePausedView.iconSharingIos.SetActive(false);
        }

        public override void ShowView()
        {
            base.ShowView();

            _gamePausedView.viewTweenAlpha.PlayForward();
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();

            _gamePausedView.btnShareImage.UnsubscribeListener();
            UIEventListener.Get(_gamePausedView.btnOverlay).onClick = null;
        }

        void OnBtnOverlayClick(GameObject sender)
        {
            PopView();
        }

        void OnShareImageButtonClick()
        {
            shareImage = true;
            PopView();
        }

        protected override void PopView()
        {
            // Guards against a second close, for example a back press during the fade-out.
            if (PopViewCalled)
                return;
            
            base.PopView();
            // The navigation pop is deferred to the fade's end, so the view stays on screen while
            // it fades.
            _gamePausedView.viewTweenAlpha.SetOnFinished(onTweenFinished);
            _gamePausedView.viewTweenAlpha.PlayReverse();
        }

        void onTweenFinished() 
        {
            Statistics.TimerResume();
            NavigationController.PopViewController();
            if (shareImage)
            {
                // Runs after the controller is popped, so the share flow starts with the pause
                // popup gone. The camera is reset first when the big field is on.
                AssemblePageUIManager.instance.OnShareImage(false);
                if (GameState.IsBigFieldEnabled)
                {
                    Puzzle.Instance.GameCameraController.ResetCamera();
                }
                NativeShare.OnShareImageButtonClickAction.Invoke();
            }
        }

        public override void DisposeView()
        {
	        // Removes the finish callback so a fade that finishes later cannot pop or share after
	        // disposal.
	        _gamePausedView.viewTweenAlpha.onFinished.Clear();
            base.DisposeView();
        }
    }
}
