// abstract information about node. exepmple messages, gifts, card messages
public abstract class InGameAllert
{
    /// <summary>
    /// Filled by the subclass's RequestAllert.
    /// </summary>
    protected int _count;

    /// <summary>
    /// Listeners receive the count after each update.
    /// </summary>
    public System.Action<int> OnUpdateCount;

    protected abstract void RequestAllert();
    /// <summary>
    /// Calls the override from the base constructor, so it runs before any derived constructor
    /// body.
    /// </summary>
    public InGameAllert() { RequestAllert(); }
    public virtual int Count
    {
        get { return _count; }
    }
    /// <summary>
    /// Here the count argument is ignored: the count is requested again and then broadcast.
    /// </summary>
    public virtual void UpdateCount(int count = -1)
    {
        RequestAllert();
        OnUpdateCount.CallActionIfNotNull(_count);
    }
}
