/*
 * Offer sizes: single or triple.
 */
namespace DLC
{
	public enum TYPE_OFFER
	{
		SINGLE,
		TRIPLE
	}
}
