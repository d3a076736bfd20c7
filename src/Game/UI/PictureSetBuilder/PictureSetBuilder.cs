/*
 * Base for scrolling lists of picture-set tiles. Init finds the scroll view, grid and centering
 * component, applies any custom sort and listens for ready covers. Build spawns one pooled object
 * per set, lets the subclass's FillItem bind it, repositions on a later frame and reports success
 * through OnBuildedCallback. Dispose stops that pending reposition and disposes every item.
 */
namespace Game.UI.PictureSetBuilder
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using Assets.Scripts.Shared;
  using Assets.Scripts.Shared.Engine;
  using DLC;
  using UnityEngine;

  public abstract class PictureSetBuilder : MonoBehaviour, IPictureSetBuilder
  {
    #region IPictureSetBuilder

    protected List<IPictureSetItem> BuildedItems;
    protected string centeredPictureSet;
    protected IObjectPool packagesPool;

    protected UIGrid grid;
    protected UICenterOnChild centerOnChild;
    protected UIScrollView scrollView;

    private Comparer<Transform> sorting;
    
    #endregion

    #region Properties

    public Action<bool> OnBuildedCallback { get; set; }

    public Action<PictureSet> OnPackageClick { get; set; }

    public virtual Predicate<PictureSet> PickSetCondition { get; protected set; }

    public virtual Comparison<Transform> SortingComparision
    {
      get
      {
        return null;
      }
    }
    
    #endregion

    #region logic

    /// <summary>
    /// Expects a UIScrollView among the children, a UIGrid under it and a UICenterOnChild on the
    /// grid; Init must run before Build.
    /// </summary>
    public virtual void Init(IObjectPool pool)
    {
      this.packagesPool = pool;
      this.BuildedItems = new List<IPictureSetItem>();

      this.scrollView = this.GetComponentInChildren<UIScrollView>();
      this.grid = scrollView.GetComponentInChildren<UIGrid>();
      
      this.setSorting();
      this.initCenterOnChild();

      ContentLoader.OnCoverReady += this.UpdateCovers;
    }

    protected virtual void initCenterOnChild()
    {
      this.centerOnChild = grid.GetComponent<UICenterOnChild>();
      this.centerOnChild.RecenterImmediatly = true;
    }

    private void setSorting()
    {
      // The base property returns null, so the grid keeps its own sorting unless a subclass
      // supplies a comparison.
      if (SortingComparision != null)
      {
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = this.SortingComparision;
      }
    }

    public virtual void Build(OrderedMap<string, PictureSet> pictureSets, string centeredPictureSet)
    {
      this.centeredPictureSet = centeredPictureSet;
      this.createPackageItems(pictureSets);
      this.Reposition();
      // Fires as soon as the reposition is scheduled, before it actually runs.
      OnBuildedCallback.CallActionIfNotNull(true);
    }

    protected virtual void createPackageItems(OrderedMap<string, PictureSet> pictureSets)
    {
      for (int i = 0; i < pictureSets.Count; i++)
      {
        // Spawned under the grid so the grid lays it out.
        var go = this.GetPrefabItem();
        // The base FillItem returns null, so unless a subclass overrides it a null entry is added.
        var packageItem = this.FillItem(go, pictureSets.GetItem(i));
        this.BuildedItems.Add(packageItem);
      }
    }

    public void UpdateCovers(string cover)
    {
      // The cover argument is ignored; every built item re-requests its cover.
      for (int i = 0; i < this.BuildedItems.Count; i++)
      {
        this.BuildedItems[i].UpdateCover();
      }
    }

    public virtual IPictureSetItem FillItem(GameObject go, PictureSet set)
    {
      return null;
    }

    protected virtual GameObject GetPrefabItem()
    {
      return this.packagesPool.Spawn(this.grid.transform);
    }

    public virtual void Reposition()
    {
      StartCoroutine(RepositionCoroutine());
    }

    protected virtual IEnumerator RepositionCoroutine()
    {
      // Waiting until the end of the frame lets newly spawned items settle before the grid lays
      // them out and the view resets and recenters.
      yield return new WaitForEndOfFrame();
      grid.Reposition();
      scrollView.ResetPosition();
      centerOnChild.Recenter();
      this.centerOnPackage();
    }

    protected virtual void centerOnPackage()
    {
      var package = BuildedItems.Find(x => x.Alias == centeredPictureSet);
      // If no item has the requested alias, the default centering stays.
      if (package == null)
      {
        return;
      }

      centerOnChild.CenterOn(package.Transform);
      // Immediate recentering is switched off after this first centering.
      centerOnChild.RecenterImmediatly = false;
    }
    
    #endregion

    public virtual void Dispose()
    {
      // Stops a pending reposition that would otherwise touch disposed items.
      this.StopAllCoroutines();
      ContentLoader.OnCoverReady -= this.UpdateCovers;
      this.OnBuildedCallback = null;
      this.OnPackageClick = null;
      this.packagesPool = null;

      // Disposes from the front until the list is empty, so each item is disposed exactly once.
      while (this.BuildedItems.Count > 0)
      {
        this.BuildedItems[0].Dispose();
        this.BuildedItems.RemoveAt(0);
      }

      this.BuildedItems.Clear();
      this.BuildedItems = null;
    }
  }
}
