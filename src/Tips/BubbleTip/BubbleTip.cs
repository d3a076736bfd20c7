/*
 * Shows a tip message that grows, fades in and rises, keeps rising, then fades out and hides
 * itself. A coroutine runs the three phases by reconfiguring the alpha, position and scale tweens
 * and waiting out each phase's duration. isShowing and the coroutine handle let a new call stop a
 * running show and start over. Nothing happens while Constants.IS_SHOW_GAME_TIPS is false, and the
 * finish callback runs once at the end of a show and is then cleared.
 */
using UnityEngine;
using System.Collections;

namespace Tips.BubbleTip
{
	public class BubbleTip : MonoBehaviour 
	{
        public float TWEEN_DURATION_ORIGIN = 0.5f;
        public float TWEEN_DURATION_MIDDLE = 2f;
        public float TWEEN_DURATION_END = 0.5f;

        public float ALPHA_TO_VALUE = 1f;
        public float ALPHA_FROM_VALUE = 0.3f;
        public Vector3 OriginAnimationPos = new Vector3(0, 400, 0);
        public Vector3 MiddleAnimationPos = new Vector3(0, 700, 0);
        public Vector3 EndAnimationPos = new Vector3(0, 950, 0);
        public Vector3 StartScale = new Vector3(0.5f, 0.5f, 0.5f);

        public Vector3 FinishScale = new Vector3(1f, 1f, 1f);
        
        [SerializeField] private UILabel labelMessage;
        [SerializeField] private TweenAlpha tweenAlpha;
        [SerializeField] private TweenPosition tweenPosition;
        [SerializeField] private TweenScale tweenScale;

        private bool isShowing = false;

        private System.Action onFinishAnimation = () => {};

        public bool IsShowing { get { return isShowing; } }

        private Coroutine showBubble;

        void OnDestroy()
        {
            onFinishAnimation = null;
        }

        public void ShowBubbleTip(string msg, System.Action onFinishAnimation)
        {
            if (Constants.IS_SHOW_GAME_TIPS)
            {
                labelMessage.text = msg;
                // This overload replaces the callback, while the other one keeps whatever callback
                // is still pending.
                this.onFinishAnimation = onFinishAnimation;
                if (isShowing && showBubble != null && gameObject.activeSelf)
                {
                    StopCoroutine(showBubble);
                }
                gameObject.SetActive(true);
                ResetStateToOrigin();
                showBubble = StartCoroutine(ShowBubble());
            }
        }

        public void ShowBubbleTip(string msg)
        {
            if (Constants.IS_SHOW_GAME_TIPS)
            {
                labelMessage.text = msg;
                if (isShowing && showBubble != null && gameObject.activeSelf)
                {
                    StopCoroutine(showBubble);
                }
                gameObject.SetActive(true);
                showBubble = StartCoroutine(ShowBubble());
            }
        }

        private void ResetStateToOrigin()
        {
            // Tweens are disabled first so that rewinding them to factor 0 does not start
            // playback.
            SetActiveAnimation(false);
            //Origin
            tweenAlpha.from = ALPHA_FROM_VALUE;
            tweenAlpha.to = ALPHA_TO_VALUE;
            tweenAlpha.tweenFactor = 0;
            tweenAlpha.duration = TWEEN_DURATION_ORIGIN;


            // With the defaults the bubble rises from y 400 to 700, scales from 0.5 to 1 and fades
            // from 0.3 to 1, all over 0.5 s.
            tweenPosition.from = OriginAnimationPos;
            tweenPosition.to = MiddleAnimationPos;
            tweenPosition.tweenFactor = 0;
            tweenPosition.duration = TWEEN_DURATION_ORIGIN;


            tweenScale.from = StartScale;
            tweenScale.to = FinishScale;
            tweenScale.tweenFactor = 0;
            tweenScale.duration = TWEEN_DURATION_ORIGIN;
        }

        /// <summary>
        /// Continues from where the first phase ended, 700 to 950 with the defaults, over 2 s. Only
        /// the position tween is set up here.
        /// </summary>
        private void ResetStateToMiddle()
        {
            //Middle
            tweenPosition.from = tweenPosition.to;
            tweenPosition.to = EndAnimationPos;
            tweenPosition.tweenFactor = 0;
            tweenPosition.duration = TWEEN_DURATION_MIDDLE;
        }

        /// <summary>
        /// Fades from 1 back to 0.3 over 0.5 s. All tweens are disabled first, so the bubble stays
        /// at its last position and scale.
        /// </summary>
        private void ResetStateToEnd()
        {
            SetActiveAnimation(false);
            tweenAlpha.from = ALPHA_TO_VALUE;
            tweenAlpha.to = ALPHA_FROM_VALUE;
            tweenAlpha.tweenFactor = 0;
            tweenAlpha.duration = TWEEN_DURATION_END;
        }

        private IEnumerator ShowBubble()
        {
            isShowing = true;
            //Origin
            ResetStateToOrigin();
            SetActiveAnimation(true);
            yield return new WaitForSeconds(TWEEN_DURATION_ORIGIN);

            //Middle
            ResetStateToMiddle();
            // Only the position tween restarts for the middle phase, so alpha and scale keep their
            // first-phase values.
            tweenPosition.enabled = true;
            yield return new WaitForSeconds(TWEEN_DURATION_MIDDLE);

            //End
            ResetStateToEnd();
            tweenAlpha.enabled = true;
            yield return new WaitForSeconds(TWEEN_DURATION_END);
            

            // Rewinds the tweens before the object is deactivated, so the next show starts from
            // the origin state.
            ResetStateToOrigin();

            isShowing = false;
            onFinishAnimation.CallActionIfNotNull();
            onFinishAnimation = null;
            gameObject.SetActive(false);
        }

        private void SetActiveAnimation(bool value)
        {
            tweenAlpha.enabled = value;
            tweenPosition.enabled = value;
            tweenScale.enabled = value;
        }
    }
}
