namespace Tutorials
{
	// The action that completes a tutorial.
	public enum POINT_COMPLETED
	{
		NONE,
		BTN_TUTORIAL
	}
}
