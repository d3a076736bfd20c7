/*
 * Kinds of picture set: regular, image of the day, own images, social, special event, trading.
 */
namespace DLC
{
	public enum PictureSetType
	{
		REGULAR,
		IMAGE_OF_THE_DAY,
		MY_IMAGES,
		SOCIAL,
		SPECIAL_EVENT,
		TRADING
	}
}
