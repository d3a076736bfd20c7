using Assets.Scripts.Shared.Engine.UI;
using DLC;
using Game.UI;

// Shows the special offer that ManagerSpecialOffer has chosen, while it is active.
public static class OffersHelper
{
	public static bool NeedShowOffer
	{
		get
		{
			SpecialOffer offer = ManagerSpecialOffer.Instance.ActiveOffer;
			return offer != null && offer.isActive;
		}
	}

	public static void ShowOffer()
	{
		if (NeedShowOffer)
		{
			NavigationController.PushViewControllerPopUp(new SpecialOfferViewController(ManagerSpecialOffer.Instance.ActiveOffer));
		}
	}
}
