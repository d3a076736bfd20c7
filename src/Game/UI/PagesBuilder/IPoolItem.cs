/*
 * Item that can be handed back to its pool through Recycle.
 */
namespace Game.UI.PagesBuilder
{
	public interface IPoolItem
	{
		void Recycle();
	}
}
