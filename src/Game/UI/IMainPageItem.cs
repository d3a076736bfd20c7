/*
 * Poolable main page item that shows a picture and can swap it.
 */
using DLC;
using Game.UI.PagesBuilder;

namespace Game.UI
{
	public interface IMainPageItem : IPageItem, IPoolItem
	{
		void Init(Picture picture);

		void ChangePicture(Picture picture);

		void UpdateCover();
	}
}
