/*
 * Holds the inspector references for a community profile screen. On smartphones it re-anchors the
 * faded container so it spans its anchor target vertically.
 */
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace Game.UI
{
    public class CommunityProfileView : ViewBase
    {
        public GameObject btnClose;
        public GameObject btnOverlay;
        public GameObject btnAddFriend;
        public UITexture AvatarTexture;
        public GameObject loading;
        public UILabel labelName;
        public UILabel labelID;
        public UILabel labelGoldenCups;
        public UILabel labelRequestSent;
        public UITable tableMedal;
        public TweenAlpha viewTweenAlpha;
        public UITable tableSection;

        public void UpdateAnchor()
        {
            if (ScreenSizeHelper.isSmartphone())
            {
                UIWidget widget = viewTweenAlpha.GetComponent<UIWidget>();
                // NGUI Set(relative, absolute) places the top at the target's top edge (1) and the
                // bottom at its bottom edge (0), both with zero offset. ResetAndUpdateAnchors
                // applies this at once.
                widget.topAnchor.Set(1f, 0f);
                widget.bottomAnchor.Set(0f, 0f);
                widget.ResetAndUpdateAnchors();
            }
        }
    }
}
