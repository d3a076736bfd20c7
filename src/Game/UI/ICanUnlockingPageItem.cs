/*
 * Page item whose picture can be bought or unlocked on a timer.
 */
using Utils.Timer;

namespace Game.UI
{
	public interface ICanUnlockingPageItem : IPageItem
	{
		bool IsBought { get; }

		UnlockPictureTimer MarkAsUnlocking();

		void BuyPicture();

		void OnBought();
	}
}
