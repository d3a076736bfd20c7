/*
 * Sets up a page item for a picture in the user's own image set; unlike the image-of-the-day item,
 * it always loads covers and has no timer or blocked-picture handling.
 */
namespace Game.UI
{
    public class MyImagesPageItem : PageItem
    {
        public override void Init(DLC.Picture picture)
        {
            this.picture = picture;
            colorUpdater = GetComponent<BlackoutTextureColorUpdater>();
            coverLoader = GetComponent<TextureLoader.CoverLoader>();
            Description.text = this.picture.TranslatedDescription;

            subscribeListeners();

           LoadPageCovers();
        }
    }
}
