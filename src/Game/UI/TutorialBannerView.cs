/*
 * Holds the tutorial banner's NGUI references. The two second-line labels may be missing from a
 * prefab, so the controller null-checks them.
 */
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace Game.UI
{
    public class TutorialBannerView : ViewBase
    {
        public GameObject btnOverlay;
        public TweenAlpha TweenAlpha;
        public UILabel labelLeftMsgTutorial;
        public UILabel labelRightMgsTutorial;
        public UILabel labelLeftMsgTutorial1;
        public UILabel labelRitghtTutorial1;
    }
}
