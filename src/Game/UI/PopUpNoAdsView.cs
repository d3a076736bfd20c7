/*
 * Holds the no-ads popup's buy, close and overlay targets, the cost label and the fade tween.
 */
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;

namespace Game.UI {
    public class PopUpNoAdsView: ViewBase {
        public GameObject btnBuy;
        public GameObject overlay;
        public GameObject btnClose;
        public UILabel CostLabel;
        public TweenAlpha viewTweenAlpha;
    }
}
