/*
 * Pushes a MoneyAnimationViewController pop-up that flies coins onto iconCoins and counts up
 * labelCoins, with a resizer force of 6. The holder destroys its own GameObject when the animation
 * ends.
 */
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace UI.Views.MoneyAnimationView
{
    public class MoneyAnimationWithCoinsHolder : MonoBehaviour
    {
        [SerializeField] private GameObject viewHolder = null;
        [SerializeField] private UISprite startAnimationCoinSprite = null;

        public UILabel labelCoins;
        public UISprite iconCoins;

        public void PlayAnimation(int coinsCount)
        {
            // The one-argument overload collapses the icon and hides viewHolder, then starts from
            // the serialized start sprite.
            iconCoins.height = 0;
            viewHolder.SetActive(false);
            PlayAnimation(coinsCount, startAnimationCoinSprite);
        }

        public void PlayAnimation(int coinsCount, UISprite startSprite)
        {
            NavigationController.PushViewControllerPopUp(
                new Game.UI.MoneyAnimationViewController(coinsCount, startSprite, iconCoins, labelCoins, EndAnimation, 6));
        }

        private void EndAnimation()
        {
            Destroy(gameObject);
        }
    }
}
