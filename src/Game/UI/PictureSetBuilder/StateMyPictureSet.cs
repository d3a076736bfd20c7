/*
 * States of an own picture set: default, started, waiting, or both.
 */
namespace Game.UI.PictureSetBuilder
{
	public enum StateMyPictureSet
	{
		Default,
		isStarted,
		isWait,
		isWaitAndIsStarted
	}
}
