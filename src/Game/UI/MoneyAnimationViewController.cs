/*
 * Plays a pop-up in which coins fly from a start widget to a target sprite while a balance label
 * counts up, then pops itself and runs an optional end action. OnViewConstructed starts AnimStart.
 * After a delay it calls PrepareAnim and plays the start scale tween. When that finishes, the
 * start widget moves and grows, and the end of the move turns on icon spawning in Update. Each
 * icon reaching the target calls OnCounter to advance the label. After the last one, tweenScale
 * plays, and its finish calls HandleBackAction. Clicking the overlay takes the same exit early.
 */
using System;
using System.Collections;
using Assets.Scripts.Shared.Engine;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace Game.UI
{
    public class MoneyAnimationViewController : ViewControllerBase
    {
        private MoneyAnimationView _animView;
        private bool _isActiveFly;
        private float _time;

        /// <summary>
        /// Icons still to spawn; _countAnimEnd counts icons that have already reported back.
        /// </summary>
        private int _countAnimStart;
        private int _countAnimEnd;

        /// <summary>
        /// World-space point the start widget moves to in OnRescalerFinished; it stays at the
        /// origin unless set.
        /// </summary>
        public Vector3 positionScaleAnimation = Vector3.zero;


        private int _generalCount;
        private UISprite _widgetTarget;
        private UILabel _labelEndBalance;
        private readonly Action _actionEnd;

        private int _endBalance;
        private int _targetBalance;
        /// <summary>
        /// Balance added per arriving icon, set in PrepareAnim.
        /// </summary>
        private int _countFlyMoney;
        private float _periodBetweenStartsFlyIcon = 0.05f;
        private int _maxFlyMoney = 5;

        private float StartScaleDuration = 0.7f;
        private float FlyMoneyToCenterDuration = 1.0f;

        private int resizerForce = 4;

        public float timeStartDelayAnimation = 0;
        public float timeFinishDelayAnimation = 0;

        /// <summary>
        /// This overload uses the view's own end sprite as the target.
        /// </summary>
        public MoneyAnimationViewController(int count, UISprite widgetStart, UILabel labelEnd, int _resizerForce = 4) : base(typeof(PatternViewController))
        {
            viewObject = NGUITools.AddChild(ViewControllerBase.m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MONEY_ANIMATION));
            _animView = viewObject.GetComponent<MoneyAnimationView>();
            // The view's per-frame OnUpdate drives Update.
            _animView.OnUpdate += Update;

            _generalCount = count;
            _widgetTarget = _animView.end;
            _labelEndBalance = labelEnd;
            _actionEnd = null;

            _animView.end.height = _widgetTarget.height;
            _animView.start.transform.position = widgetStart.transform.position;

            resizerForce = _resizerForce;
        }

        public MoneyAnimationViewController(int count, UISprite widgetStart, UISprite widgetTarget, UILabel labelEnd, Action actionEnd, 
            int _resizerForce = 4)
            : base(typeof(PatternViewController))
        {
            viewObject = NGUITools.AddChild(ViewControllerBase.m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MONEY_ANIMATION));
            _animView = viewObject.GetComponent<MoneyAnimationView>();
            _animView.OnUpdate += Update;

            _generalCount = count;
            _widgetTarget = widgetTarget;
            _labelEndBalance = labelEnd;
            _actionEnd = actionEnd;

            // Sizes the view's end sprite to the caller's target height.
            _animView.end.height = _widgetTarget.height;
            _animView.start.transform.position = widgetStart.transform.position;

            resizerForce = _resizerForce;
        }
        public MoneyAnimationViewController(int count, UISprite widgetStart, UISprite widgetTarget, UILabel labelEnd, 
            int _resizerForce = 4)
            : base(typeof(PatternViewController))
        {
            viewObject = NGUITools.AddChild(ViewControllerBase.m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MONEY_ANIMATION));
            _animView = viewObject.GetComponent<MoneyAnimationView>();
            _animView.OnUpdate += Update;

            _generalCount = count;
            _widgetTarget = widgetTarget;
            _labelEndBalance = labelEnd;
            _actionEnd = null;

            _animView.end.height = _widgetTarget.height;
            _animView.start.transform.position = widgetStart.transform.position;

            resizerForce = _resizerForce;
        }

        public MoneyAnimationViewController(int count, Vector3 widgetTarget, UILabel labelEnd, Action actionEnd, bool isCashBack,
            int _resizerForce = 4)
            : base(typeof(PatternViewController))
        {
            if (isCashBack)
            {
                viewObject = NGUITools.AddChild(ViewControllerBase.m_uiRoot.gameObject,
                    PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.CASHBACK_MONEY_ANIMATION));

                // The cashback variant skips the start scale and waits 0.2 s before starting.
                StartScaleDuration = 0;

                timeStartDelayAnimation = 0.2f;
            }
            else
            {
                viewObject = NGUITools.AddChild(ViewControllerBase.m_uiRoot.gameObject,
                    PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MONEY_ANIMATION));
            }
            
            _animView = viewObject.GetComponent<MoneyAnimationView>();
            _animView.OnUpdate += Update;

            _generalCount = count;
            _widgetTarget = _animView.end;
            _widgetTarget.transform.position = widgetTarget;
            _labelEndBalance = labelEnd;
            _actionEnd = actionEnd;

            if (isCashBack)
            {
                // The move tween then ends where it begins, so the widget only grows in place.
                positionScaleAnimation = _animView.start.transform.position;
            }

            resizerForce = _resizerForce;
        }

        public override void HandleBackAction()
        {
            MarkViewAsQuickPopped();
            NavigationController.PopViewController();

            // Runs after popping, so the end action sees the pop-up already gone.
            _actionEnd.CallActionIfNotNull();

        }

        public override void OnViewConstructed()
        {
            base.OnViewConstructed();

             
            _animView.StartCoroutine(AnimStart());

        }

        private void CreateFlyPowerUp()
        {
            GameObject go = NGUITools.AddChild(_animView.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MONEY_ICON));
            // OnCounter is handed to the icon as the callback that advances the balance.
            go.GetComponent<FlyIconMagnet>().InitMoney(_animView.start, _widgetTarget, OnCounter);
        }

        private void Update()
        {
            if (_isActiveFly)
            {
                _time += Time.deltaTime;

                // The first icon spawns at once, because _countAnimStart still equals
                // _generalCount. Later icons wait more than 0.05 s each. With a count of 0, no
                // icon spawns and the else branch fades at once.
                if (_countAnimStart != 0 &&  (_time > _periodBetweenStartsFlyIcon || _countAnimStart == _generalCount))
                {
                    CreateFlyPowerUp();
                    --_countAnimStart;
                    _time = 0;
                }
                else if (_countAnimStart <= 0)
                {
                    StartTween(_animView.Alpha);
                    _isActiveFly = false;
                }
            }
        }

        private void OnCounter()
        {
            ChangeEndBalance();
            ++_countAnimEnd;
            if (_countAnimEnd == _generalCount)
            {
                _animView.tweenScale.PlayForward();
            }
        }

        private void StartTween(UITweener tween)
        {
            // Resets the factor so a tween can replay from its start.
            tween.tweenFactor = 0;
            tween.PlayForward();
        }

        public override void DisposeView()
        {
            // Removes the handlers added in PrepareAnim and OnRescalerFinished.
            _animView.tweenScale.onFinished.Clear();
            _animView.MoverSpaun.onFinished.Clear();
            _animView.Rescaller.onFinished.Clear();
            
            base.DisposeView();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();
            // The overlay click is wired only while the view is shown and cleared before hiding.
            UIEventListener.Get(_animView.btnOverlay).onClick = OnClickBtnOverlay;

        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            UIEventListener.Get(_animView.btnOverlay).onClick = null;
        }

        void OnClickBtnOverlay(GameObject sender)
        {
            HandleBackAction();
        }

        private void ChangeEndBalance()
        {
            _endBalance += _countFlyMoney;
            // The last arrival, or a remainder smaller than one step, snaps the label to the
            // target. With count 23 and balance B, steps of 4 give B+4 through B+16, and the fifth
            // arrival sets B+23 instead of B+20.
            if (_targetBalance - _endBalance < _countFlyMoney || _countAnimEnd + 1 == _generalCount)
            {
                _endBalance = _targetBalance;
            }
            _labelEndBalance.text = _endBalance.ToString();
        }

        private void PrepareAnim()
        {
             _animView.end.transform.position = _widgetTarget.transform.position;
            _animView.end.transform.position = _widgetTarget.transform.position;

            _animView.Rescaller.duration = StartScaleDuration;
            _animView.Rescaller.onFinished.Add(new EventDelegate(OnRescalerFinished));

            try
            {
                // If the label text is not a number, the exception is logged and _endBalance stays
                // 0, so the target becomes just the count.
                _endBalance = int.Parse(_labelEndBalance.text);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            Debug.Log(_labelEndBalance.text);

            _targetBalance = _endBalance + _generalCount;
            // Above 5 coins, each icon carries count/5 with integer division, so 23 gives 4.
            // Otherwise each carries 1.
            _countFlyMoney = (_generalCount > _maxFlyMoney ? _generalCount/ _maxFlyMoney : 1);
            _animView.tweenScale.onFinished.Add(new EventDelegate(HandleBackAction));

            // Caps the number of flying icons at 5; _countFlyMoney is computed from the uncapped
            // count above.
            _generalCount = _generalCount > _maxFlyMoney ? _maxFlyMoney : _generalCount;
            _countAnimStart = _generalCount;
        }

        private void OnMoveFinished()
        {
            _isActiveFly = true;
            MusicPlayer.PlayAddCoinsAfterGame();
        }

        private void OnRescalerFinished()
        {
            _animView.MoverSpaun.worldSpace = true;
            _animView.MoverSpaun.@from = _animView.start.transform.position;
            _animView.MoverSpaun.to = positionScaleAnimation;
            _animView.MoverSpaun.duration = FlyMoneyToCenterDuration;
            _animView.MoverSpaun.onFinished.Add(new EventDelegate(OnMoveFinished));

            _animView.ResizerSpaun.@from = _animView.start.height;
            // A start height of 40 with the default force of 4 grows to 160.
            _animView.ResizerSpaun.to = _animView.start.height * resizerForce;

            StartTween(_animView.MoverSpaun);
            StartTween(_animView.ResizerSpaun);
        }

        private IEnumerator AnimStart()
        {
            yield return new WaitForSeconds(timeStartDelayAnimation);

            PrepareAnim();
            StartTween(_animView.Rescaller);
        }
    }
}
