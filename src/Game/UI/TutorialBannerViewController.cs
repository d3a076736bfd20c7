/*
 * Shows a tutorial banner, chooses its prefab by the tutorial manager's current state and fills
 * its labels from a Tutorial. A click or drag start on the overlay closes it. Closing marks the
 * tutorial button step done when a tutorial was given, then pops the controller without the
 * animated pop.
 */
using Assets.Scripts.Shared.Engine.UI;
using Tutorials;
using UnityEngine;

namespace Game.UI
{
    public class TutorialBannerViewController : ViewControllerBase
    {
        public TutorialBannerViewController(Tutorial tutorial) : base(typeof(TutorialBannerViewController))
        {
            _tutorial = tutorial;
            // The TUTORIAL_2 state gets its own banner prefab, and every other state loads the
            // TUTORIAL_BANNER_4 prefab.
            if (ManagerTutorial.Instance.State == CURRENT_STATE.TUTORIAL_2)
            {
                viewObject = NGUITools.AddChild(m_uiRoot.gameObject, 
                    PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.TUTORIAL_BANNER_2_VIEW));
            }
            else
            {
                viewObject = NGUITools.AddChild(m_uiRoot.gameObject,
                    PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.TUTORIAL_BANNER_4_VIEW));
            }

            _tutorialView = viewObject.GetComponent<TutorialBannerView>();

        }

        public override void HandleBackAction()
        {
            base.HandleBackAction();
            if (_tutorial != null)
            {
                // Progress is recorded only for banners built from a Tutorial.
                ManagerTutorial.Instance.MarkAsDoneTutorial(POINT_COMPLETED.BTN_TUTORIAL);
            }
            MarkViewAsQuickPopped();
            NavigationController.PopViewController();
        }

        public override void OnViewCreation()
        {
            base.OnViewCreation();
            if (_tutorial != null)
            {
                _tutorialView.labelLeftMsgTutorial.text = _tutorial.Msg1;
                _tutorialView.labelRightMgsTutorial.text = _tutorial.Msg2;
                // These labels exist only in some banner prefabs. When present, they get
                // GetMessage(3) and GetMessage(4).
                if (_tutorialView.labelLeftMsgTutorial1 != null)
                {
                    _tutorialView.labelLeftMsgTutorial1.text = _tutorial.GetMessage(3);
                }

                if (_tutorialView.labelRitghtTutorial1 != null)
                {
                    _tutorialView.labelRitghtTutorial1.text = _tutorial.GetMessage(4);
                }
            }
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();
            UIEventListener.Get(_tutorialView.btnOverlay).onClick = OnBtnOverlayClick;
            // A drag start also closes the banner, so a swipe dismisses it like a tap.
            UIEventListener.Get(_tutorialView.btnOverlay).onDragStart = OnBtnOverlayClick;
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            // Handlers are cleared on hide so a hidden banner can't run HandleBackAction again.
            UIEventListener.Get(_tutorialView.btnOverlay).onClick = null;
            UIEventListener.Get(_tutorialView.btnOverlay).onDragStart = null;
        }

        public override void ShowView()
        {
            base.ShowView();
            _tutorialView.TweenAlpha.PlayForward();
        }

        private void OnBtnOverlayClick(GameObject sender)
        {
            HandleBackAction();
        }

        private Tutorial _tutorial;
        private TutorialBannerView _tutorialView;
    }
}
