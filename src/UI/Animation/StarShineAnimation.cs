/*
 * Plays an overlay star effect: after half a second each star fades in, then flies in world space
 * from its own spot to the matching icon while scaling, with one sound per star. It ends by
 * running the finish callback and destroying itself. That happens either after a computed wait or
 * as soon as the overlay is clicked, whichever comes first.
 */
using UnityEngine;
using System.Collections;

namespace UI.Animation
{
    public class StarShineAnimation : MonoBehaviour
    {
        public TweenPosition[] StarTweenPositions;
        public TweenAlpha[] StarTweenAlpha;
        public TweenScale[] StarTweenScales;
        public GameObject btnOverlay;

        private System.Action onFinishAnimation = () => {};

        public void StartAnimation(UISprite[] endPosition, System.Action endAnimationAction = null)
        {
            StartCoroutine(AnimStart(endPosition, endAnimationAction));

			UIEventListener.Get(btnOverlay).onClick = CloseClick;
        }
   
        private IEnumerator AnimStart(UISprite[] endPosition,  System.Action endAnimationAction = null)
        {            
            if (endAnimationAction != null)
            {
                onFinishAnimation += endAnimationAction;
            }
            yield return new WaitForSeconds(0.5f);
            // The tween arrays and endPosition must have at least as many entries as
            // StarTweenPositions.
            for (int i = 0; i < StarTweenPositions.Length; i++)
            {
                StarTweenPositions[i].worldSpace = true;
                StarTweenPositions[i].from = StarTweenPositions[i].transform.position;
                StarTweenPositions[i].to = endPosition[i].transform.position;
                // Adds to the preset delay so stars move one by one after all fade-ins. With 3
                // stars and a 0.5 s fade, the extra delays are 1.5, 2 and 2.5 s.
                StarTweenPositions[i].delay += StarTweenAlpha[i].duration * StarTweenPositions.Length + (float)i / 2;
                StarTweenScales[i].delay += StarTweenAlpha[i].duration * StarTweenPositions.Length + (float)i / 2;
            }

            StartCoroutine(PlaySound());

            for (int i = 0; i < StarTweenAlpha.Length; i++)
            {                
                StarTweenAlpha[i].enabled = true;
                StarTweenAlpha[i].PlayForward();
                
                StarTweenPositions[i].enabled = true;
                StarTweenPositions[i].PlayForward();
                StarTweenScales[i].enabled = true;
                StarTweenScales[i].PlayForward();
            }

            StartCoroutine(FinishAnimation());            
        }

        private IEnumerator PlaySound()
        {
            for (int i = 0; i < StarTweenAlpha.Length; i++)
            {
                MusicPlayer.PlayPuzzleStarAnimation(i);
                yield return new WaitForSeconds(StarTweenAlpha[i].duration);
            }
        }

        private float SumDuration()
        {
            float result = 0;
            // The wait is the last fade delay plus the last move delay, without their durations.
            result += StarTweenAlpha[StarTweenAlpha.Length - 1].delay;
            result += StarTweenPositions[StarTweenPositions.Length - 1].delay;

            return result;
        }

        private IEnumerator FinishAnimation()
        {
            yield return new WaitForSeconds(SumDuration());
            
            CloseClick();
        }

		private void CloseClick(GameObject sender = null)
        {
            onFinishAnimation.CallActionIfNotNull();			
			Destroy(gameObject);
        }
    }
}
