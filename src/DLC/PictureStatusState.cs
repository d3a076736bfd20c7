/*
 * Progress state of a picture: undefined, default, started or completed.
 */
namespace DLC
{
	public enum PictureStatusState
	{
		UNDEFINED,
		DEFAULT,
		STARTED,
		COMPLETED
	}
}
