/*
 * Gift button whose lifecycle methods only defer to ClickableControl and add no behaviour of their
 * own.
 */
using Assets.Scripts.Shared.Engine.UI.Controls;
using Assets.Scripts.Shared.Socialization;
using UnityEngine;

namespace Game.UI.MenuControls
{
    public class GiftButtonControl : ClickableControl
    {
        [SerializeField] NotificationItem _notificationItem = null;
        private System.Type alertType;

        public override void Init()
        {
            base.Init();
        }

        public override void UpdateState()
        {
            base.UpdateState();
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
