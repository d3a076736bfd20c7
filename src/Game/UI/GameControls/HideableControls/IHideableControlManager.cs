namespace Game.UI.GameControls.HideableControls
{
	// Shows and hides the game controls together and hides them again after a while unused.
	public interface IHideableControlManager
	{
		bool IsAnyAnimating { get; }
		void ToggleControls();
		void ShowControls();
		void HideControls();
		void AnyControlWasCalled();
		void Dispose();
	}
}
