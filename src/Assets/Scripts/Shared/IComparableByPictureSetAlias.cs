/*
 * Lets items be compared by the alias of their picture set.
 */
namespace Assets.Scripts.Shared
{
	public interface IComparableByPictureSetAlias
	{
		string Alias { get; }
	}
}
