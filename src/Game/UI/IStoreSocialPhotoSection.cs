namespace Game.UI
{
	// A section of the social pictures page that shows shared photos.
	public interface IStoreSocialPhotoSection : IStoreSocialSimpleSection
	{
	}
}
