/*
 * Reveals a number of rating stars with staggered fade and scale tweens and plays one sound per
 * star. It can then fade in the reward button, and it rewinds the tweens for the next run.
 * PlayCompleteAnimation instead spawns a StarShineAnimation under the UI root that flies stars to
 * the icons; when that finishes, all three icons become opaque and the button appears. Awake sets
 * durations and delays, so later calls rely on it having run.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Shared.Engine.UI;

namespace UI.Animation
{
    public class StarAchiewmentAnimation : MonoBehaviour
    {
        [SerializeField]
        private TweenAlpha[] starAlpha;
        [SerializeField]
        private TweenScale[] starAlScale;
        [SerializeField]
        private TweenAlpha getRewardButton;
        [SerializeField]
        private UISprite[] starsIconSprite;
        [SerializeField]
        private float animationDuration;

        void Awake()
        {
            ResetAnimation();
        }

        /// <summary>
        ///     Проигрывает анимацию по отлету звезд
        /// </summary>
        public void PlayCompleteAnimation()
        {
            GameObject animation = NGUITools.AddChild (ViewControllerBase.m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.STAR_SHINE_ANIMATION));            
            animation.GetComponent<StarShineAnimation>().StartAnimation(starsIconSprite, () =>
            {
                ShowStar(3);
                getRewardButton.gameObject.SetActive(true);
                getRewardButton.enabled = true;
            });
            
        }

        public void PlayAnimation(int countStar, bool buttonActive = false, bool muteSoud = false)
        {
            // A count beyond either tween array does nothing at all, sound included.
            if (countStar > starAlpha.Length || countStar > starAlScale.Length)
            {
                return;
            }

            for (int i = 0; i < countStar; i++)
            {
                starAlpha[i].enabled = true;
                starAlScale[i].enabled = true;
            }

            // With sound muted no coroutine runs, so the button stays hidden and nothing rewinds
            // the tweens after this call.
            if (!muteSoud)
            {
                StartCoroutine(PlaySound(countStar, buttonActive));
            }
        }

        public void ShowStar(int count)
        {
            // A count above the icon count shows no icons.
            if (count <= starsIconSprite.Length)
            {
                for (int i = 0; i < count; ++i)
                {
                    starsIconSprite[i].alpha = 1f;
                }
            }           
        }

        private IEnumerator PlaySound(int countStar, bool buttonActive)
        {
            for (int i = 0; i < countStar; i++)
            {
                MusicPlayer.PlayPuzzleStarAnimation(i);
                // Waiting animationDuration per star keeps each sound in step with that star's
                // delay set in ResetAnimation.
                yield return new WaitForSeconds(animationDuration);
            }
            if (buttonActive)
            {
                getRewardButton.gameObject.SetActive(true);
                getRewardButton.enabled = true;
                yield return new WaitForSeconds(animationDuration);
            }
            ResetAnimation();
        }

        private void ResetAnimation()
        {
            for (int i = 0; i < starAlpha.Length; i++)
            {
                starAlpha[i].tweenFactor = 0;
                starAlpha[i].enabled = false;
                starAlpha[i].duration = animationDuration;
                // Staggers the stars: with animationDuration 0.4, star 0 starts at once, star 1
                // after 0.4 s and star 2 after 0.8 s.
                starAlpha[i].delay = i * animationDuration;
            }

            for (int i = 0; i < starAlScale.Length; i++)
            {
                starAlScale[i].tweenFactor = 0;
                starAlScale[i].enabled = false;
                starAlScale[i].duration = animationDuration;
                starAlScale[i].delay = i * animationDuration;
            }
            getRewardButton.tweenFactor = 0;
            getRewardButton.enabled = false;
            getRewardButton.duration = animationDuration;
            // The button needs no delay because PlaySound enables it only after every star's wait.
            getRewardButton.delay = 0;
        }
    }
}
