/*
 * Whether a picture can be unlocked, is unlocking, or another is.
 */
namespace Game.UI
{
	public enum UnlockingPictureState
	{
		CanUnlock,
		Unlocking,
		AnotherUnlocking
	}
}
