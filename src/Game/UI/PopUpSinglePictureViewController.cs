/*
 * Pop-up offering one picture or its whole package. The view adds cost labels, captions and a
 * texture to the yes/no view, and the controller reuses the yes/no flow while redirecting the yes
 * and no button texts into the two cost labels.
 */
namespace Game.UI
{
  using SmartLocalization;
  using UnityEngine;

  public class PopUpSinglePictureView : PopUpYesNoView
  {
    [SerializeField] private UILabel singleCostLabel;

    [SerializeField] private UILabel wholePackageCostLabel;

    [SerializeField] private UILabel imageForLabel;

    [SerializeField] private UILabel wholePackageLabel;

    [SerializeField] private UITexture texture;

    public UILabel SingleCostLabel
    {
      get
      {
        return this.singleCostLabel;
      }
    }

    public UILabel WholePackageCostLabel
    {
      get
      {
        return this.wholePackageCostLabel;
      }
    }

    public UILabel ImageForLabel
    {
      get
      {
        return this.imageForLabel;
      }
    }

    public UILabel WholePackageLabel
    {
      get
      {
        return this.wholePackageLabel;
      }
    }

    public UITexture Texture
    {
      get
      {
        return this.texture;
      }
    }
  }

  public class PopUpSinglePictureViewController : PopUpYesNoViewController
  {
    private PopUpSinglePictureView view;

    public PopUpSinglePictureViewController(Texture texture, string titleMsg, string msg) : base(titleMsg, msg)
    {
      // The base constructor has already loaded the single-picture prefab, because its virtual
      // GetPrefabKey call dispatches to the override below; the base also finds this view as a
      // PopUpYesNoView because this view derives from it.
      this.view = this.viewObject.GetComponent<PopUpSinglePictureView>();
      this.view.Texture.mainTexture = texture;
      this.view.ImageForLabel.text = Constants.IMAGE_FOR;
      this.view.WholePackageLabel.text = Constants.WHOLE_PACKAGE_FOR;
    }

    /// <summary>
    /// Writing YesButtonText sets the single-picture cost, not a button label.
    /// </summary>
    public override string YesButtonText
    {
      set
      {
        this.view.SingleCostLabel.text = value;
      }
    }

    public override string NoButtonText
    {
      set
      {
        this.view.WholePackageCostLabel.text = value;
      }
    }

    protected override PrefabsManager.PREFABS_FEATURES GetPrefabKey()
    {
      return PrefabsManager.PREFABS_FEATURES.POP_UP_SINGLE_PICTURE_VIEW;
    }
  }
}
