/*
 * Shows a tutorial speech cloud built by one of three constructors: from a Tutorial with a target
 * widget, from plain text with a target, or from titled text placed at a position with a direction
 * and an optional press callback. After showing, it waits for the end of the frame, flips the
 * background sprite to the chosen direction and fades in. Any press on the UI, taken from
 * UICamera.onPress, runs the callback and closes the cloud. Tutorial progress is reported on close
 * and dispose only when a Tutorial was given.
 */
using System;
using System.Collections;
using Assets.Scripts.Shared.Engine.UI;
using Tutorials;
using UnityEngine;

namespace Game.UI
{
    public class TutorialCloudViewController : ViewControllerBase
    {
        /// <summary>
        /// The message text is filled later, in OnViewCreation, from the tutorial's Msg1.
        /// </summary>
        public TutorialCloudViewController(Tutorial tutorial, UIWidget target) : base(typeof(TutorialCloudViewController))
        {
            _tutorial = tutorial;
            _target = target;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.TUTORIAL_CLOUD_VIEW));
            _tutorialView = viewObject.GetComponent<TutorialCloudView>();
        }
        
        /// <summary>
        /// The text goes straight into labelMSG. _tutorial stays null, so no progress is recorded
        /// and the directionCloud field keeps its enum default.
        /// </summary>
        public TutorialCloudViewController(string text,UIWidget target, bool isTitleMessage = false) : base(typeof(TutorialCloudViewController))
        {
            _target = target;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.TUTORIAL_CLOUD_VIEW));
            _tutorialView = viewObject.GetComponent<TutorialCloudView>();
            _tutorialView.labelMSG.text = text;
        }
        
        /// <summary>
        /// The Vector2 sets BgCloud's local position, with z becoming 0. The pressAction field
        /// starts null, so after += it holds just the passed callback.
        /// </summary>
        public TutorialCloudViewController(string text,string title, Vector2 target, 
            Direction_cloud directionCloud, Action pressAction = null) : base(typeof(TutorialCloudViewController))
        {
            this.pressAction += pressAction;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.TUTORIAL_CLOUD_VIEW));
            _tutorialView = viewObject.GetComponent<TutorialCloudView>();
            _tutorialView.TitleMessageLabel.text = text;
            _tutorialView.TitleLabel.text = title;
            _tutorialView.BgCloud.transform.localPosition = target;
            this.directionCloud = directionCloud;
        }
        
        public override void OnViewCreation()
        {
            base.OnViewCreation();
            if (_tutorial != null)
            {
                _tutorialView.labelMSG.text = _tutorial.Msg1;
            }
        }

        public override void HandleBackAction()
        {
            base.HandleBackAction();
            if (_tutorial != null)
            {
                ManagerTutorial.Instance.MarkAsDoneTutorial(POINT_COMPLETED.BTN_TUTORIAL);
            }
            MarkViewAsQuickPopped();
            NavigationController.PopViewController();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();
            // This is a static event. It is removed on hide and again in DisposeView, which covers
            // a dispose that comes without a hide.
            UICamera.onPress += OnPressScreen;
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            UICamera.onPress -= OnPressScreen;
        }

        public override void ShowView()
        {
            base.ShowView();
            _tutorialView.StartCoroutine(setPosition());
        }

        public override void DisposeView()
        {
            UICamera.onPress -= OnPressScreen;
            if (_tutorial != null)
            {
                // Only tutorial-backed clouds ask the manager to check composite progress.
                ManagerTutorial.Instance.CheckComposite();
            }
            base.DisposeView();
        }

        private void OnPressScreen(GameObject go, bool isPress)
        {
            // Only the press-down triggers this, not the release, so one tap closes the cloud
            // once.
            if (isPress == true)
            {
                // The caller's callback runs before the cloud starts closing.
                ActionExtensions.CallActionIfNotNull(pressAction);
                HandleBackAction();
            }
        }

        private IEnumerator setPosition()
        {
            // Positioning waits until the end of the frame in which the view was shown.
            yield return new WaitForEndOfFrame();
            SetPositionCloud();
        }

        private void SetPositionCloud()
        {
            // The tutorial's own direction is used only when both a target and a tutorial exist;
            // otherwise the constructor's directionCloud is used.
            if (_target != null && _tutorial != null)
            {
                FlipMessage(_tutorial.DirectionCloud);
                _tutorialView.tweenAlpha.PlayForward();
                return;
            }

            FlipMessage(directionCloud);
            _tutorialView.tweenAlpha.PlayForward();
        }
        
        private void FlipMessage(Direction_cloud direction)
        {
            // LOWER_RIGHT is the sprite's unflipped orientation. UPPER_LEFT flips both axes, and
            // any other value leaves flip unchanged.
            switch (direction)
            {
                case Direction_cloud.UPPER_LEFT:
                    _tutorialView.BgCloud.flip = UIBasicSprite.Flip.Both;
                    break;
                    
                case Direction_cloud.LOWER_LEFT:
                    _tutorialView.BgCloud.flip = UIBasicSprite.Flip.Horizontally;
                    break;
                    
                case Direction_cloud.UPPER_RIGHT:
                    _tutorialView.BgCloud.flip = UIBasicSprite.Flip.Vertically;
                    break;
                    
                case Direction_cloud.LOWER_RIGHT:
                    _tutorialView.BgCloud.flip = UIBasicSprite.Flip.Nothing;
                    break;
            }
        }

        private TutorialCloudView _tutorialView;
        private Tutorial _tutorial;
        private UIWidget _target;
        private float _distance = 0.03f;
        private Direction_cloud directionCloud;
        private Action pressAction;
    }
}
