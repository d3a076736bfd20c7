/*
 * Main-menu preview pop-up: uses the regular builder and lists the main-menu sets plus the user's
 * own images.
 */
namespace Game.UI.PictureSetBuilder
{
  using System;
  using Assets.Scripts.Shared;
  using Assets.Scripts.Shared.Engine.UI;
  using DLC;

  public class PopUpMainMenuPackagePreviewViewController : PopUpPackagePreviewViewController
  {
    public PopUpMainMenuPackagePreviewViewController(IObjectPool pool, string centeredPictureSet) : base(centeredPictureSet)
    {
      popUpPackagePreview.builder = new PictureSetBuilderFactory(popUpPackagePreview.gameObject).GetMenuBuilder();
      popUpPackagePreview.builder.Init(pool);
    }
    
    protected override OrderedMap<string, PictureSet> getPackages(Predicate<PictureSet> predicate)
    {
      var sets = base.getPackages(predicate);

      // MyImages is appended after the filtered sets under the fixed key "MyImages" and is not
      // checked against the predicate.
      if (Content.MyImages != null)
      {
        sets.Add("MyImages", Content.MyImages);
      }

      return sets;
    }
  }
}
