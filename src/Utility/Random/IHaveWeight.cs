/*
 * An item that exposes a numeric weight as a double.
 */
namespace Utility.Random
{
	public interface IHaveWeight
	{
		double Weight { get; }
	}
}
