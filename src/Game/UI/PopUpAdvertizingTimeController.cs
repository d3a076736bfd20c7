/*
 * Plays a short countdown popup. Once the view is constructed, it fades in and scales up, and the
 * end of the scale tween starts a label countdown. Each run of the label tween ends in
 * onShowFinished. That method lowers the number and replays the tween until the label shows 1,
 * then pops the view and raises OnViewAnimationFinished.
 */
using System;
using Assets.Scripts.Shared.Engine.UI;

namespace Game.UI
{
    public class PopUpAdvertizingTimeController : ViewControllerBase
    {
        private PopUpAdvertizingTimeView popUpView;

        public event Action OnViewAnimationFinished;

        public PopUpAdvertizingTimeController() : base(typeof(PopUpAdvertizingTimeController))
        {
            this.viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.POP_UP_ADVERTIZING_TIME));
            this.popUpView = this.viewObject.GetComponent<PopUpAdvertizingTimeView>();
        }

        public override void HandleBackAction()
        {
            base.HandleBackAction();
            this.PopView();
        }

        public override void OnViewConstructed()
        {
            base.OnViewConstructed();
            popUpView.viewTweenAlpha.PlayForward();
            popUpView.tweenScale.SetOnFinished(startCounting);
            popUpView.tweenScale.PlayForward();
        }

        protected override void PopView()
        {
            if (this.PopViewCalled)
            {
                return;
            }
            base.PopView();
            OnViewAnimationFinished.CallActionIfNotNull();
        }

        private void startCounting()
        {
            // The scale callback is cleared so startCounting runs only once.
            popUpView.tweenScale.onFinished.Clear();
            popUpView.labelTime.text = "3";
            popUpView.TweenLabel.SetOnFinished(onShowFinished);
            popUpView.TweenLabel.PlayForward();
        }

        private void onShowFinished()
        {
            // Trace: the label starts at "3", the first finish shows "2", the next shows "1", and
            // the third finish pops. The tween therefore plays three times.
            if (popUpView.labelTime.text == "1")
            {
                PopView();
            }
            else
            {
                // The label text is itself the counter and is parsed back here.
                Int32 result = Convert.ToInt32(popUpView.labelTime.text);
                result--;
                popUpView.labelTime.text = result.ToString();
                popUpView.TweenLabel.tweenFactor = 0;
                popUpView.TweenLabel.PlayForward();
            }
        }

        public override void DisposeView()
        {
            popUpView.tweenScale.onFinished.Clear();
            popUpView.viewTweenAlpha.onFinished.Clear();
            popUpView.TweenLabel.onFinished.Clear();

            // Dropping the subscribers keeps the finished event from reaching listeners after
            // teardown.
            OnViewAnimationFinished = null;
            base.DisposeView();
        }

    }
}
