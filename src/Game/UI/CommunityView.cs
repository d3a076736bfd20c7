/*
 * Holds the community window's buttons, tabs, fade tween and window widget. On smartphones
 * UpdateAnchor stretches the window to the full height of its anchor target.
 */
using UnityEngine;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;

namespace Game.UI
{
    public class CommunityView : ViewBase
    {
        public GameObject btnInviteFriends;
        public GameObject btnClose;
        public GameObject btnOverlay;

        public CommunityTabProfile profile;
        public CommunitySubTabFriends TabFriends;
        public CommunitySubTabMsg TabMessage;

        public TweenAlpha viewTweenAlpha;

        public UIWidget window;

        public void UpdateAnchor()
        {
            if (ScreenSizeHelper.isSmartphone())
            {
                // Top anchors to the target's top and bottom to its bottom with no offsets.
                window.topAnchor.Set(1f, 0f);
                window.bottomAnchor.Set(0f, 0f);
                window.ResetAndUpdateAnchors();
            }
        }
    }
}
