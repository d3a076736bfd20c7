/*
 * Plays a padlock effect: after a one-second pause the closed lock pulses, the open lock shows
 * briefly, and the closed lock pulses again. It then shrinks to 0.3 scale while flying to a target
 * world position. The object destroys itself after TipLabel's tween duration, which ends both
 * coroutines, so that duration bounds the whole effect.
 */
using System.Collections;
using UnityEngine;

namespace Tips.BubbleTip
{
    public class StartUnlockAnimation : MonoBehaviour
    {
        public TweenScale Lock;
        public TweenScale UnLock;
        public TweenPosition LockMove;
        public TweenAlpha TipLabel;

        public const int DELAY_DURATION = 1;

        public void PlayAnimation(Vector2 position)
        {
            StartCoroutine(Animation());
            StartCoroutine(LabelAnimation());
            // Setting the move endpoints after starting the coroutines works because Animation
            // waits DELAY_DURATION before enabling LockMove.
            LockMove.worldSpace = true;
            LockMove.from = LockMove.gameObject.transform.position;
            LockMove.to = position;
        }

        private IEnumerator LabelAnimation()
        {
            yield return new WaitForSeconds(TipLabel.duration);
            Destroy(gameObject);
        }

        private IEnumerator Animation()
        {

            yield return new WaitForSeconds(DELAY_DURATION);
            Lock.enabled = true;
            yield return new WaitForSeconds(Lock.duration);
            Lock.gameObject.SetActive(false);
            UnLock.gameObject.SetActive(true);
            yield return new WaitForSeconds(UnLock.duration);
            UnLock.gameObject.SetActive(false);
            Lock.gameObject.SetActive(true);
            Lock.tweenFactor = 0;
            Lock.enabled = true;
            Lock.PlayForward();
            yield return new WaitForSeconds(Lock.duration);
            Lock.from = Vector2.one;
            Lock.to = 0.3f * Vector2.one;

            // The shrink borrows LockMove's curve and duration so that scale and flight stay in
            // step.
            Lock.animationCurve = LockMove.animationCurve;
            Lock.duration = LockMove.duration;

            Lock.tweenFactor = 0;
            Lock.enabled = true;
            Lock.PlayForward();
            LockMove.enabled = true;
            LockMove.PlayForward();

            yield return new WaitForSeconds(LockMove.duration);
            Lock.gameObject.SetActive(false);
            UnLock.gameObject.SetActive(false);
        }
    }
}
