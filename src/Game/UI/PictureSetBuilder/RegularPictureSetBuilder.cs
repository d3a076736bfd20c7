/*
 * Main-menu builder: picks sets with MainMenuPredicate and binds each spawned object's
 * RegularPackageItem, forwarding tile clicks to OnPackageClick.
 */
namespace Game.UI.PictureSetBuilder
{
  using System;
  using Assets.Scripts.Shared;
  using DLC;
  using Predicates;
  using UnityEngine;

  public class RegularPictureSetBuilder : PictureSetBuilder
  {
    public override Predicate<PictureSet> PickSetCondition
    {
      get
      {
        return PictureSetsPredicates.MainMenuPredicate;
      }
    }

    public override IPictureSetItem FillItem(GameObject go, PictureSet set)
    {
      // The pooled prefab must carry a RegularPackageItem component for this to work.
      var packageItem = go.GetComponent<RegularPackageItem>();
      packageItem.Init(set, this.onPackageClick);
      return packageItem;
    }

    private void onPackageClick(PictureSet pictureSet)
    {
      this.OnPackageClick.CallActionIfNotNull(pictureSet);
    }
  }
}
