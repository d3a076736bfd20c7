/*
 * A clickable button whose notification badge follows the in-game alert count for the daily gift
 * alert type. Each click lowers that count by one before the base click handling runs.
 */
using System;
using Assets.Scripts.Shared.Engine.UI.Controls;
using Utils;

namespace Game.UI.MenuControls
{
    public class RewardButtonControl : ClickableControl
    {
        public NotificationItem notificationItem;
        private Type alertType = typeof(DailyGiftAlert);
        
        public override void Init()
        {
            base.Init();
            notificationItem.UpdateNotification(AbstractSingleton<ManagerInGameAlert>.Instance.GetCountAlert(alertType));
            // Setting the badge's update method as the alert's count callback keeps the badge
            // current after later changes. The call above only shows the count at start.
            AbstractSingleton<ManagerInGameAlert>.Instance.GetAllert(alertType).OnUpdateCount = notificationItem.UpdateNotification;
        }

        public override void UpdateState()
        {
            AbstractSingleton<ManagerInGameAlert>.Instance.UpdateCountAlert(alertType, -1);
            base.UpdateState();
        }

        public override void Dispose()
        {
            notificationItem.Dispose();
            AbstractSingleton<ManagerInGameAlert>.Instance.DisposeCallbacksAlert(alertType);
            base.Dispose();
        }
    }
}
