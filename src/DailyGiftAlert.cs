/// <summary>
/// Alert with an empty request, so its count stays at the base default of zero.
/// </summary>
public class DailyGiftAlert : InGameAllert
{
    protected override void RequestAllert()
    {
    }
}
