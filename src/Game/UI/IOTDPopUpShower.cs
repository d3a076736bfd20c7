/*
 * Either shows the daily-puzzle popup or just pops the current view. isNeedShowDailyPopup returns
 * false, so ShowDailyPopUp always takes the PopViewController branch.
 */
using Assets.Scripts.Shared.Engine.UI;
using Game.UI.PagesBuilder;

namespace Game.UI
{
	public static class IOTDPopUpShower
	{

		public static bool isNeedShowDailyPopup { get { return false; } }

		public static void ShowDailyPopUp()
		{
			if (isNeedShowDailyPopup)
			{
				NavigationController.PushViewControllerPopUp(new PopUpIOTDViewController((isNeewGoToDailyPuzzles) =>
				{
					NavigationController.PopViewControllerToView(typeof(MainController));
					if (isNeewGoToDailyPuzzles)
					{
						MainController mc = NavigationController.TopViewController as MainController;
						if (mc != null)
							MainController.ChangeBuilder(typeof(IOTDPagesBuilder), null);
					}
				}));
			}
			else
			{
				NavigationController.PopViewController();
			}
		}
	}
}
