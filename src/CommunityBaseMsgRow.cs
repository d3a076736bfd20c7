/*
 * Base for one row in a messages table: subclasses implement Init and Dispose, and the shared
 * handlers either mark the row's message read or delete it, each lowering the MsgsAlert count by
 * one.
 */
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI.ColorControls;
using Messages;

public abstract class CommunityBaseMsgRow : MonoBehaviour
{
    public UISprite bg;

    protected AbstractMessage _msg;
    protected System.Action _repositionTable;
    
    public abstract void Init(int pos, AbstractMessage msg, System.Action repositionTable);

    public abstract void Dispose();

    protected void SetColorBg(int position)
    {
        bg.color = ColorManager.GetColor(ColorManager.KEY_COLOR.Disabled_Good);
    }
    /// <summary>
    /// Deletes the message, lowers the alert count, destroys the row through Dispose, and only then
    /// runs the table callback, so the new layout no longer includes this row.
    /// </summary>
    protected virtual void OnAnswerSent(bool isSuccess)
    {
        MessagesManager.Instance.DeleteMessage(_msg);
        ManagerInGameAlert.Instance.UpdateCountAlert(typeof(MsgsAlert), -1);
        Dispose();
        _repositionTable.CallActionIfNotNull();
    }

    protected virtual void OnBtnReadClick(GameObject sender)
    {
        MessagesManager.Instance.ReadMessages(this._msg);
        ManagerInGameAlert.Instance.UpdateCountAlert(typeof(MsgsAlert), -1);
    }

    protected virtual void OnBtnDeleteClick(GameObject sender)
    {
        OnAnswerSent(true);
    }
}
