/*
 * Declares no members; implementing types are only marked by it.
 */
namespace Game.UI.PictureSetBuilder
{
	public interface IMyAlbumBuilder
	{
	}
}
