/*
 * Values for a picture set's download, unpacking, payment, availability or obsolescence.
 */
namespace DLC
{
	public enum PictureSetStatus
	{
		NOT_DOWNLOADED,
		DOWNLOADING,
		NOT_UNPACKED,
		UNPACKING,
		NOT_PAID,
		AVAILABLE,
		OBSOLETE
	}
}
