/*
 * Regular set tile: on top of the base Init it wires its click, resets which decorations are shown
 * and hides the loading indicator once the cover texture arrives.
 */
namespace Game.UI.PictureSetBuilder
{
  using System;
  using System.Collections.Generic;
  using Assets.Scripts.Shared.Engine;
  using UnityEngine;

  public class RegularPackageItem : PackageItemBase
  {
    /// <summary>
    /// NO ADS label
    /// </summary>
    [SerializeField] private GameObject ribonNOADS;
    
    #region implimented abstract members of PackageItemView

    public override void Init(DLC.PictureSet set, Action<DLC.PictureSet> onPackagesClickCallback)
    {
      base.Init(set, onPackagesClickCallback);

      // Assigned rather than added, so a repeated Init still leaves only one handler.
      UIEventListener.Get(this.gameObject).onClick = this.onPackageClick;

      this.ribonNOADS.SetActive(false);
      this.labelPicturesCount.cachedGameObject.SetActive(true);
      this.nameBg.SetActive(true);
      this.packageName.cachedGameObject.SetActive(true);

      initCover();
    }

    private void onPackageClick(GameObject go)
    {
      this.clickCallback.CallActionIfNotNull(pictureSet);
    }

    public void Dispose()
    {
      // Cleared first so the recycled object does not keep this click handler.
      UIEventListener.Get(this.gameObject).onClick = null;
      base.Dispose();
    }
    
    #endregion

    public override void LocalTextureLoaded(List<UITexture> victims)
    {
      // Skips the UI work when the Unity object has already been destroyed.
      if (this != null)
      {
        if (loadingGo != null)
          loadingGo.SetActive(false);
      }

      base.LocalTextureLoaded(victims);
    }
  }
}
