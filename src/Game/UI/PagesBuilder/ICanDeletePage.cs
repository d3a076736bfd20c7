/*
 * Deletes a page item, taking a callback for when it is done.
 */
using System;

namespace Game.UI.PagesBuilder
{
	public interface ICanDeletePage
	{
		void DeletePageItem(IPageItem item, Action callback);
	}
}
