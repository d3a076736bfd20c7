namespace Assets.Scripts.Shared.Statistics
{
}
