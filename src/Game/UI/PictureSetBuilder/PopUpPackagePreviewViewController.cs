/*
 * Base controller for the package preview pop-up. The constructor instantiates the prefab under
 * the UI root, and a subclass constructor then assigns and initialises the builder.
 * OnViewConstructed hooks the builder's callbacks, filters sets with the builder's
 * PickSetCondition and builds the list; when the build reports back, the pop-up slides in. Closing
 * by back action or overlay click slides it out and pops the controller from navigation when the
 * tween ends, and a selected set is passed on through OnPackageSelected.
 */
namespace Game.UI.PictureSetBuilder
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Assets.Scripts.Shared;
  using Assets.Scripts.Shared.Engine.UI;
  using DLC;
  using UnityEngine;

  public abstract class PopUpPackagePreviewViewController : ViewControllerBase
  {
    public event Action<PictureSet> OnPackageSelected;
    
    protected PopUpPackagePreviewView popUpPackagePreview;
    protected string centeredPictureSet;

    private OrderedMap<string, PictureSet> pictureSets;

    public PopUpPackagePreviewViewController(string centeredPictureSet) : base(typeof(PopUpPackagePreviewViewController))
    {
      this.centeredPictureSet = centeredPictureSet;

      this.viewObject = NGUITools.AddChild(m_uiRoot.gameObject,
                                           PrefabsManager.LoadPrefab(
                                                                     PrefabsManager.PREFABS_FEATURES
                                                                                   .POP_UP_PACKAGES_PREVIEW));

      // On smartphones the slide ends at y = PhoneTweenToPosition, -425 by default, instead of the
      // prefab's own target.
      this.popUpPackagePreview = this.viewObject.GetComponent<PopUpPackagePreviewView>();

      // Make curveTweezn different for ScreenSizeHelper
      if(ScreenSizeHelper.isSmartphone())
        popUpPackagePreview.tweenPosition.to = new Vector3(0,popUpPackagePreview.PhoneTweenToPosition,0);

    }

    /// <summary>
    /// Only IOTDPagesBuilder maps to a controller; any other type returns null, so callers must
    /// check the result.
    /// </summary>
    public static PopUpPackagePreviewViewController GetPackagesPreviewByBuilderType(
      Type builderType, MainPoolHolder _poolHolder, string centeredPictureSet)
    {
      PopUpPackagePreviewViewController view = null;

      if (builderType == typeof(Game.UI.PagesBuilder.IOTDPagesBuilder))
      {
        view = new PopUpIOTDPackagePreviewViewController(_poolHolder.iotdPackagesPool, centeredPictureSet);
      }

      return view;
    }

    #region IViewController

    public override void HandleBackAction()
    {
      this.PopView();
    }
    
    public override void PrepareViewBeforeShow()
    {
      base.PrepareViewBeforeShow();
      // Added on show and removed on hide, so the overlay handler is attached once per showing.
      UIEventListener.Get(this.popUpPackagePreview.overlay).onClick += this.onOverlayClick;
    }

    public override void PrepareViewBeforeHide()
    {
      base.PrepareViewBeforeHide();
      UIEventListener.Get(this.popUpPackagePreview.overlay).onClick -= this.onOverlayClick;
    }
    
    public override void OnViewConstructed()
    {
      base.OnViewConstructed();
      
      this.popUpPackagePreview.builder.OnBuildedCallback += this.BuilderOnBuilded;
      this.popUpPackagePreview.builder.OnPackageClick += this.onPackageClick;
      
      // Sets are picked and built here, after the subclass constructor has set the builder.
      this.pictureSets = this.getPackages(this.popUpPackagePreview.builder.PickSetCondition);
      this.popUpPackagePreview.builder.Build(this.pictureSets, this.centeredPictureSet);
    }

    protected virtual OrderedMap<string, PictureSet> getPackages(Predicate<PictureSet> predicate)
    {
      var items = new OrderedMap<string, PictureSet>();
      List<PictureSet> sets = Content.Regular.Values.ToList();
      for (int i = 0; i < sets.Count; i++)
      {
        var set = sets[i];
        // Status is refreshed before the predicate runs, since predicates such as
        // MainMenuPredicate read Status.
        set.UpdateStatus();
        if (predicate(set))
        {
          // Only the sets that are kept get DateCreation from their date frame's start.
          set.DateCreation = set.DateFrame.StartDate;
          // Keyed by alias, in the order of Content.Regular's values.
          items.Add(set.Alias, set);
        }
      }
      return items;
    }

    protected override void PopView()
    {
      // Ignores a second close request while the slide-out is already playing.
      if (this.PopViewCalled)
      {
        return;
      }

      base.PopView();
      popUpPackagePreview.tweenPosition.delay = 0f;
      // The controller leaves the navigation stack only once the reverse tween finishes.
      this.popUpPackagePreview.tweenPosition.onFinished.Add(
                                                            new EventDelegate(
                                                                              NavigationController
                                                                                .PopViewController));
      this.popUpPackagePreview.tweenPosition.PlayReverse();
    }
    
    public override void DisposeView()
    {
      this.OnPackageSelected = null;
      this.popUpPackagePreview.builder.Dispose();
      this.popUpPackagePreview.builder = null;
      // Removes the pop callback that PopView added.
      this.popUpPackagePreview.tweenPosition.onFinished.Clear();
      this.pictureSets.Clear();
      this.pictureSets = null;
      base.DisposeView();
    }
    
    #endregion
    
    #region Logic

    /// <summary>
    /// Called on select package.
    /// </summary>
    protected virtual void onPackageClick(PictureSet set)
    {
      this.OnPackageSelected.CallActionIfNotNull(set);
    }

    #endregion
    
    #region local events

    private void BuilderOnBuilded(bool isSuccess)
    {
      popUpPackagePreview.tweenPosition.PlayForward();
    }

    private void onOverlayClick(GameObject go)
    {
      this.PopView();
    }
    #endregion
  }
}
