/*
 * Declares no members; implementing types are only marked by it.
 */
namespace Assets.Scripts.Shared
{
	public interface IComparableByUserLike
	{
	}
}
