namespace Tutorials
{
	// Where a tutorial's text cloud sits.
	public enum Direction_cloud
	{
		NONE,
		UPPER_LEFT,
		LOWER_LEFT,
		UPPER_RIGHT,
		LOWER_RIGHT
	}
}
