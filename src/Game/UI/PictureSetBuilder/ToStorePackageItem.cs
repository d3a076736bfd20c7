/*
 * Tile that leads to the store instead of to a set: a click quickly pops the top view and pushes a
 * store pop-up.
 */
namespace Game.UI.PictureSetBuilder
{
  using System;
  using Assets.Scripts.Shared;
  using Assets.Scripts.Shared.Engine.UI;
  using DLC;
  using UnityEngine;
  
  public class ToStorePackageItem : MonoBehaviour, IPictureSetItem, IComparableByCreationDate
  {
    private GameObject _gameObject;
    
    #region IComparableByCreationDate
    
    /// <summary>
    /// Never assigned here, so it stays at default(DateTime).
    /// </summary>
    public DateTime CreationDateTime { get; private set; }
    
    #endregion
    
    #region IPictureSetItem
    
    /// <summary>
    /// Never assigned here, so it stays null.
    /// </summary>
    public string Alias { get; private set; }

    public Transform Transform
    {
      get
      {
        return this.transform;
      }
    }

    public GameObject GameObject
    {
      get
      {
        return this._gameObject;
      }
    }

    /// <summary>
    /// Always true, because this tile has no cover; UpdateCover does nothing.
    /// </summary>
    public bool IsTextureLoaded { get { return true; } }
    
    #endregion

    /// <summary>
    /// The set and callback are ignored; only the click handler is attached.
    /// </summary>
    public void Init(PictureSet set, Action<PictureSet> clickCallback)
    {
      this._gameObject = this.gameObject;
      UIEventListener.Get(this._gameObject).onClick = this.onPackageClick;
    }

    private void onPackageClick(GameObject go)
    {
      NavigationController.TopViewController.MarkViewAsQuickPopped();
      NavigationController.PopViewController();
      NavigationController.PushViewControllerPopUp(new StoreViewController(false));
    }
    
    public void Dispose()
    {
      UIEventListener.Get(this._gameObject).onClick = null;
      this._gameObject = null;
    }


    public void UpdateCover()
    {
    }
  }
}
