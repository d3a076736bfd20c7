/*
 * Gallery button that shows the NewPictureSetAlert count in a badge and keeps it current through
 * the alert's OnUpdateCount callback. Dispose releases the badge and the alert callbacks.
 */
using Assets.Scripts.Shared.Engine.UI.Controls;

public class GalleryControl : ClickableControl
{
    public NotificationItem notificationItem;

    private System.Type alertType;

    public override void Init()
    {
        base.Init();

        alertType = typeof(NewPictureSetAlert);

        notificationItem.UpdateNotification(Utils.AbstractSingleton<ManagerInGameAlert>.Instance.GetCountAlert(alertType));

        // Plain assignment replaces any handler already set on the alert.
        Utils.AbstractSingleton<ManagerInGameAlert>.Instance.GetAllert(alertType).OnUpdateCount = notificationItem.UpdateNotification;
    }

    public override void UpdateState()
    {
        // Lowers the alert count by one before the base state update runs.
        Utils.AbstractSingleton<ManagerInGameAlert>.Instance.UpdateCountAlert(alertType, -1);

        base.UpdateState();
    }

    public override void Dispose()
    {
        notificationItem.Dispose();
        Utils.AbstractSingleton<ManagerInGameAlert>.Instance.DisposeCallbacksAlert(alertType);
        base.Dispose();
    }
}
