namespace Game.UI.GameControls.HideableControls
{
	// A game control that slides in and out with the others (zoom slider, trackball).
	public interface IHideableControl
	{
		bool IsActive { get; }
		bool IsAnimating { get; }
		void Init(IHideableControlManager hideableControls);
		void Toggle();
		void Show();
		void Hide();
		void SetActive(bool isActive);
		void AnyControlCalled();
		void Dispose();
	}
}
