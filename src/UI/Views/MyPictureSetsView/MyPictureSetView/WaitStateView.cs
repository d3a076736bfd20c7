/*
 * Shows the waiting look on a picture-set tile while one of its pictures is under an unlock timer.
 * CheckTimer finds the first active timer and picks disabled, waiting or finished-waiting. The
 * waiting state also attaches a fresh menu timer control that writes the countdown into
 * TimerLabel. CheckState then shows the matching container and tints the owning item pink only
 * when the wait has finished. While the view is not disabled, it also restarts an icon rotation
 * coroutine.
 */
using System.Collections;
using DLC;
using Game.UI.PictureSetBuilder;
using UnityEngine;
using Utils.Timer;

namespace UI.Views.MyPictureSetsView.MyPictureSetView
{
    public class WaitStateView : MonoBehaviour
    {
        private const float DELAY_ANIMATION = 1.5f;

        public GameObject FinishWaitContainer;
        public GameObject WaitContainer;
        public UILabel TimerLabel;
        public TweenRotation IconWaitRotation;

        private UnlockPictureTimeControlMenu _timerControl;
        private UnlockPictureTimer timer;
        private MyPictureSetsItem item;

        private WaitStateViewState state;
        private PictureSet pictureSet;
        private Coroutine animationCoroutine;
        private TweenRotation TweenIconAnimation
        {
            // Returns null while disabled, which also ends the animation loop.
            get { return state == WaitStateViewState.isDisabled ? null : IconWaitRotation; }
        }

        public void Init(bool isWait, PictureSet set, MyPictureSetsItem item)
        {
            Debug.Log("init");
            pictureSet = set;
            this.item = item;

            if (isWait)
            {
                // With isWait false, the timer lookup is skipped and the view goes straight to
                // disabled.
                CheckTimer();
            }
            else
            {
                state = WaitStateViewState.isDisabled;
            }
            CheckState();
        }

        private UnlockPictureTimer TimerLockPicture()
        {
            foreach (Picture picture in pictureSet.Pictures)
            {
                // The search also stores each probed result in the timer field. The first picture
                // with an active timer wins.
                timer = TimerManager.UnlockPictureTimerFinder.FindSameActiveTimer(picture.SingleID);
                if (timer != null)
                { return timer; }
            }
            return null;
        }

        public void CheckTimer()
        {
            timer = TimerLockPicture();

            if (timer != null)
            {
                if (!timer.Expired)
                {
                    state = WaitStateViewState.isWait;
                    // Any earlier control is destroyed before a new one is added, so repeated
                    // checks do not stack controls on this object.
                    if (_timerControl != null)
                    {
                        Destroy(_timerControl);
                    }
                    _timerControl = gameObject.AddComponent<UnlockPictureTimeControlMenu>();
                    // The timer and label are set before Init, so the new control has both when it
                    // starts.
                    _timerControl.SetTimer(timer);
                    _timerControl.SetVisual(TimerLabel);
                    _timerControl.Init();
                    _timerControl.UpdateTimer();
                }
                else
                {
                    state = WaitStateViewState.isFinishWait;
                }
            }
            else
            {
                state = WaitStateViewState.isDisabled;
            }
        }

        private void CheckState()
        {
            // The background is reset to normal first, and only the finished-waiting state tints
            // it pink again.
            item.ChangeBackgroundSprite(false);
            // A running loop is stopped first, so each call leaves at most one animation
            // coroutine.
            if (animationCoroutine != null)
            {
                StopCoroutine(animationCoroutine);
                animationCoroutine = null;
            }
            if (state == WaitStateViewState.isFinishWait)
            {
                FinishWaitContainer.SetActive(true);
                WaitContainer.SetActive(false);
                item.ChangeBackgroundSprite(true);
            }
            if (state == WaitStateViewState.isWait)
            {
                FinishWaitContainer.SetActive(false);
                WaitContainer.SetActive(true);
            }
            if (state == WaitStateViewState.isDisabled)
            {
                FinishWaitContainer.SetActive(false);
                WaitContainer.SetActive(false);
            }
            else
            {
                animationCoroutine = StartCoroutine(StartAnimation());
            }
        }

        public void ChangeState(bool isWait)
        {
            if (isWait)
            {
                CheckTimer();
            }
            else
            {
                state = WaitStateViewState.isDisabled;
            }
            CheckState();
        }

        private IEnumerator StartAnimation()
        {
            while (true)
            {
                if (state != WaitStateViewState.isDisabled && TweenIconAnimation != null)
                {
                    TweenIconAnimation.PlayForward();
                    // Each cycle plays the rotation, then waits 1.5 seconds plus the tween's
                    // duration before rewinding. For example, a 0.5-second tween repeats every 2
                    // seconds.
                    yield return new WaitForSeconds(DELAY_ANIMATION + TweenIconAnimation.duration);
                    TweenIconAnimation.tweenFactor = 0;
                }
                else
                {
                    break;
                }
            }
        }

        private void OnDisable()
        {
            // Coroutines end when the object is disabled. The loop starts again only through
            // another CheckState.
            StopAllCoroutines();
        }
    }
}
