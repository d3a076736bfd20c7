/*
 * Holds the preview pop-up's overlay, slide tween, builder and the tween target y used on
 * smartphones.
 */
namespace Game.UI.PictureSetBuilder
{
  using Assets.Scripts.Shared;
  using Assets.Scripts.Shared.Engine.UI;
  using DLC;
  using UnityEngine;

  public class PopUpPackagePreviewView : ViewBase
  {
    public GameObject overlay;
    public TweenPosition tweenPosition;
    public IPictureSetBuilder builder;
    public float PhoneTweenToPosition = -425f;
  }
}
