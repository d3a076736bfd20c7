public class WeeklyChestAlert : InGameAllert
{
    protected override void RequestAllert()
    {
    }
}
