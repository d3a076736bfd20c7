/*
 * Concrete unlocking page item that RegularPagesBuilder spawns, with no behaviour of its own.
 */
namespace Game.UI
{
    public class RegularPageItem :UnlockingPageItem
    {
    }
}
