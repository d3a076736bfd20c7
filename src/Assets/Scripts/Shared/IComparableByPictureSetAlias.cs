namespace Assets.Scripts.Shared
{
	public interface IComparableByPictureSetAlias
	{
	}
}
