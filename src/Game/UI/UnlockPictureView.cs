/*
 * Holds the unlock-picture popup's references: holders toggled per unlock state, timer and price
 * labels, the preview texture with a loading indicator, buttons, and the timer or buy panel chosen
 * by a constant.
 */
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace Game.UI
{
    public class UnlockPictureView : ViewBase
    {
        public GameObject openPictureHolder;
        public GameObject openPictureNowHolder;
        public GameObject timerHolder;
        public UILabel labelTimer;
        public UILabel labelPrice;
        public UILabel labelPriceBuy;
        public GameObject anotherInProgress;
        [Header("View")]
        public TweenAlpha viewTweenAlpha; 
        public GameObject overlay;
        public UITexture uiTexture;
        public GameObject loading;
        [Header("Buttons")]
        public GameObject btnClose;
        public GameObject btnStartUnlock;
        public GameObject btnOpenNow;
        public GameObject btnBuy;
        [Header("Unlock Picture")]
        public GameObject unlockTimer;
        public GameObject unlockBuy;
    }
}
