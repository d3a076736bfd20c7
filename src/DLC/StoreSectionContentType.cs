/*
 * What a store section shows: pictures, a picture set, a banner or banners.
 */
namespace DLC
{
	public enum StoreSectionContentType
	{
		PICTURES,
		PICTURE_SET,
		BANNER,
		BANNERS_SET
	}
}
