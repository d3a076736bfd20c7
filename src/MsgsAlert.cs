/*
 * Alert whose count is the unread message count from MessagesManager, read on every request
 * including once at construction.
 */
using Messages;

public class MsgsAlert : InGameAllert
{
    protected override void RequestAllert()
    {
        _count = MessagesManager.Instance.CountUnreadMessages;
    }
}
