/*
 * Builder arguments for the social builder, carrying the social picture creator that it uses to
 * load server pictures.
 */
using Assets.Scripts.Shared.Engine.UI.ScrollPoints;

namespace Game.UI.PagesBuilder
{
    public class MainSocialArgs : MainBuilderArgsBase
    {
        public ScrollPointsManager scrollPointsManager;
        public SocialPicturesCreator socialPicturesCreator;
    }
}
