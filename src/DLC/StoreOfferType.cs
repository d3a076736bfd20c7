/*
 * Kinds of store offer; one value, for unlocking the active picture.
 */
namespace DLC
{
	public enum StoreOfferType
	{
		UNLOCK_ACTIVE_PICTURE_VUNGLE
	}
}
