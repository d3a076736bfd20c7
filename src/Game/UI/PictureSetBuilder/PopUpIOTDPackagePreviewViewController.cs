/*
 * Preview pop-up for image-of-the-day sets. Its constructor adds the IOTD builder to the view's
 * object and initialises it with the given pool.
 */
namespace Game.UI.PictureSetBuilder
{
  using Assets.Scripts.Shared.Engine.UI;
  using DLC;

  public class PopUpIOTDPackagePreviewViewController : PopUpPackagePreviewViewController
  {
    public PopUpIOTDPackagePreviewViewController(IObjectPool pool, string centeredPictureSet) : base(centeredPictureSet)
    {
      // The builder must be assigned here, because the base OnViewConstructed reads it to pick and
      // build sets.
      popUpPackagePreview.builder = new PictureSetBuilderFactory(popUpPackagePreview.gameObject).GetIOTDBuilder();
      popUpPackagePreview.builder.Init(pool);
    }
    
    public override void PrepareViewBeforeShow()
    {
      base.PrepareViewBeforeShow();
    }
    
    public override void PrepareViewBeforeHide()
    {
      base.PrepareViewBeforeHide();
    }
    
    private void onPackagePurchased(string productId)
    {
      var setToSelect = Content.GetPictureSetByProductID(productId);
      if (setToSelect != null && setToSelect.IsImageOfTheDay)
      {
        if (setToSelect.Alias == Content.GetActivePictureSet().Alias)
        {
          NavigationController.TopViewController.MarkViewAsQuickPopped();
          NavigationController.PopViewController();
        }
        else
        {
          base.onPackageClick(setToSelect);
        }
      }
    }
    
    /// <summary>
    /// A null set is ignored; otherwise its purchase status is refreshed before the base raises
    /// OnPackageSelected, so listeners see the current status.
    /// </summary>
    protected override void onPackageClick(PictureSet set)
    {
      if (set == null)
      {
        return;
      }

      set.UpdatePurchaseStatus();

      base.onPackageClick(set);
    }
  }
}
