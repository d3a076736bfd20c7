using Assets.Scripts.Shared.Engine.UI;
using DLC;
using Game.UI;

// Shows the special offer that ManagerSpecialOffer has chosen, while it is active, until its view has been shown once.
public static class OffersHelper
{
	// An offer still waiting to be shown: active, and its view not yet shown (SpecialOfferViewController counts the shows).
	public static bool NeedShowOffer
	{
		get
		{
			SpecialOffer offer = ManagerSpecialOffer.Instance.ActiveOffer;
			return offer != null && offer.isActive && offer.numberShow == 0;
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
