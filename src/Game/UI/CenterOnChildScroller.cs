/*
 * Each arrow click finds the current page among its grid's children and centres the neighbour on
 * the step's side, stopping at either end.
 */
using UnityEngine;

namespace Game.UI
{
	// Scroll buttons of the main menu: each click centres the page beside the current one.
	public class CenterOnChildScroller : MonoBehaviour
	{
		public GameObject btnScrollLeft;
		public GameObject btnScrollRight;

		public void AddButtonsListeners()
		{
			// Removing first keeps repeated calls from stacking handlers, so one click never moves
			// two pages.
			RemoveButtonsListeners();
			UIEventListener.Get(btnScrollLeft).onClick += onScrollLeft;
			UIEventListener.Get(btnScrollRight).onClick += onScrollRight;
		}

		public void RemoveButtonsListeners()
		{
			UIEventListener.Get(btnScrollLeft).onClick -= onScrollLeft;
			UIEventListener.Get(btnScrollRight).onClick -= onScrollRight;
		}

		private void onScrollLeft(GameObject sender)
		{
			scroll(-1);
		}

		private void onScrollRight(GameObject sender)
		{
			scroll(1);
		}

		private void scroll(int step)
		{
			IPageItem item = MainController.CurrentPageItem;
			if (item == null)
			{
				return;
			}

			Transform page = item.GameObject.transform;
			UIGrid grid = page.parent.GetComponent<UIGrid>();
			var pages = grid.GetChildList();
			int index = pages.IndexOf(page) + step;
			// No wrap: from the last of 3 pages a right click gives index 3 and is ignored.
			if (index >= 0 && index < pages.Count)
			{
				grid.GetComponent<UICenterOnChild>().CenterOn(pages[index]);
			}
		}
	}
}
