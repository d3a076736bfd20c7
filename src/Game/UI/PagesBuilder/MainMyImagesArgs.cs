/*
 * Argument bundle for a builder of the user's own images: scroll points plus the gallery.
 */
namespace Game.UI.PagesBuilder
{
    public class MainMyImagesArgs : MainBuilderArgsBase
    {
        public Assets.Scripts.Shared.Engine.UI.ScrollPoints.ScrollPointsManager scrollPointsManager;
        public MyImagesGallery myGallery;
    }
}
