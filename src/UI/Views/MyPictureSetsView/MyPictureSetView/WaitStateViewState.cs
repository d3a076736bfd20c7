/*
 * States of a waiting view: disabled, waiting, or finished waiting.
 */
namespace UI.Views.MyPictureSetsView.MyPictureSetView
{
	public enum WaitStateViewState
	{
		isDisabled,
		isWait,
		isFinishWait
	}
}
