/// <summary>
/// Alert whose count is set only from outside, never requested.
/// </summary>
public class NewPictureSetAlert : InGameAllert
{
    protected override void RequestAllert()
    {
    }

    public override void UpdateCount(int count = -1)
    {
        // The default -1 means no value was given, so nothing changes and no listener is called.
        if (count != -1)
        {
            _count = count;
            OnUpdateCount.CallActionIfNotNull(_count);
        }
    }
}
