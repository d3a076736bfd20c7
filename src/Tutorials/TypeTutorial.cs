/*
 * The two display kinds a tutorial can take: windowed cloud or fullscreen.
 */
namespace Tutorials
{
	public enum TypeTutorial
	{
		WINDOW_CLOUD,
		FULLSCREEN
	}
}
