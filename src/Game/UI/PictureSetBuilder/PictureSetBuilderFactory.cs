/*
 * Each getter adds a new builder component of the named type to the parent object and returns it;
 * calling a getter twice adds a second component.
 */
namespace Game.UI.PictureSetBuilder
{
  using UnityEngine;

  public class PictureSetBuilderFactory : BuilderFactory
  {
    public PictureSetBuilderFactory(GameObject componentParent) : base(componentParent)
    {
    }

    public IPictureSetBuilder GetMenuBuilder()
    {
      var builder = this.componentParent.AddComponent<RegularPictureSetBuilder>();
      return builder;
    }

    /// <summary>
    /// Used by the image-of-the-day preview pop-up.
    /// </summary>
    public IPictureSetBuilder GetIOTDBuilder()
    {
      return this.componentParent.AddComponent<IOTDPictureSetsBuilder>();
    }

    public IPictureSetBuilder GetMyAlbumBuilder()
    {
      return this.componentParent.AddComponent<MyAlbumPictureSetBuilder>();
    }

    public IPictureSetBuilder GetMyPicturesSetsBuilder()
    {
      return this.componentParent.AddComponent<MyPictureSetsBuilder>();
    }
  }
}
