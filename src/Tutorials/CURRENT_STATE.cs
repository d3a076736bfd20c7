namespace Tutorials
{
	// The tutorial on screen; TUTORIAL_n is tutorial number n.
	public enum CURRENT_STATE
	{
		NONE,
		TUTORIAL_1,
		TUTORIAL_2,
		TUTORIAL_3,
		TUTORIAL_4,
		TUTORIAL_5,
		TUTORIAL_6,
		TUTORIAL_7,
		TUTORIAL_8,
		TUTORIAL_9,
		TUTORIAL_10,
		TUTORIAL_11,
		TUTORIAL_12,
		TUTORIAL_13
	}
}
