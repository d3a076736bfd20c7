/*
 * Shows one picture set as a tile in a list. Init binds the set and its click callback, names the
 * object after the set's alias, writes the translated name into the label, subscribes to both
 * language-change events and starts loading the cover. The cover is read from CoverPath when that
 * file exists; otherwise it is first downloaded there from ExternalCoverPath and requested after a
 * successful download. Dispose undoes Init by dropping references, unsubscribing, releasing the
 * texture and handing the object to Recycle, so Init must run before Dispose or IsVisible.
 */
namespace Game.UI.PictureSetBuilder
{
  using System;
  using System.Collections.Generic;
  using Assets.Scripts.Shared;
  using Assets.Scripts.Shared.Engine;
  using Assets.Scripts.Shared.Engine.UI;
  using DLC;
  using DLC.Downloader;
  using SmartLocalization;
  using UnityEngine;

  public abstract class PackageItemUniversalBase : MonoBehaviour, IHaveTexture, IPictureSetItem
  {
    protected Action<PictureSet> clickCallback;
    /// <summary>
    /// Set by LocalTextureLoaded, cleared by Dispose and read through IsTextureLoaded.
    /// </summary>
    protected bool isTextureLoaded;
    protected TextureLoader.CoverLoader coverLoader;
    protected PictureSet pictureSet;

    [SerializeField] protected UITexture packageTexture;

    [SerializeField] protected UILabel packageName;

    [SerializeField] protected GameObject loadingGo;
    
    /// <summary>
    /// Cached in Init and cleared in Dispose, so GameObject returns null before Init and after
    /// Dispose.
    /// </summary>
    private GameObject _gameObject;

    protected string _name;

    #region properties

    public string Alias
    {
      get
      {
        return this.pictureSet.Alias;
      }
    }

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

    public virtual string PackageName
    {
      get
      {
        return this._name;
      }

      // The value is stored, but the label always gets the set's translated name, so pictureSet
      // must be assigned first, as Init does.
      set
      {
        this._name = value;
        this.packageName.text = this.pictureSet.TranslatedName;
      }
    }

    public string CoverPath
    {
      get
      {
        return this.pictureSet.CoverPath;
      }
    }

    protected bool IsPackageOpened
    {
      get
      {
        return GameState.LastPictureSetAlias == this.pictureSet.Alias;
      }
    }

    #endregion

    /// <summary>
    /// Only raises the flag; the list of textures is not used here.
    /// </summary>
    public virtual void LocalTextureLoaded(List<UITexture> victims)
    {
      this.isTextureLoaded = true;
    }

    public virtual void Init(PictureSet set, Action<PictureSet> clickCallback)
    {
      this.clickCallback = clickCallback;
      this.pictureSet = set;
      this.name = "Package " + this.pictureSet.Alias;
      this.PackageName = this.pictureSet.Name;
      this._gameObject = this.gameObject;
      this.coverLoader = GetComponentInChildren<TextureLoader.CoverLoader>();
      // Both events go to OnLanguageChanged; Dispose removes both, so a recycled item gets no more
      // language callbacks.
      LanguageManager.Instance.OnChangeLanguage += this.OnLanguageChanged;
      DLC.Localization.SmartLocalizationManager.OnLanguageUpdated += this.OnLanguageChanged;
      this.initCover();
    }

    public virtual void UpdateCover()
    {
      // this != null catches a destroyed Unity object, and a null pictureSet means Dispose already
      // ran, for example when a download finishes after the item was disposed.
      if (this != null && this.pictureSet != null && this.packageTexture != null)
      {
        LocalTextureLoader.RequestTexture(this, this.CoverPath, this.packageTexture);
      }
    }

    #region logic

    protected virtual void initCover()
    {
      if (System.IO.File.Exists(this.CoverPath))
      {
        this.UpdateCover();
      }
      else
      {
        // The callback updates the cover only on success; a failed download leaves the texture
        // unset.
        MonoDownloader.Instance.StartDownload(
                                              this.pictureSet.ExternalCoverPath,
                                              this.CoverPath,
                                              task =>
                                                {
                                                  if (task.IsSuccesfull)
                                                  {
                                                    this.UpdateCover();
                                                  }
                                                });
      }
    }

    protected virtual void OnLanguageChanged(LanguageManager lan)
    {
      // Language events that arrive after Dispose cleared the set are ignored.
      if (this.pictureSet != null)
      {
        this.packageName.text = this.pictureSet.TranslatedName;
      }
    }

    #endregion

    #region IDisposable

    public virtual void Dispose()
    {
      this.isTextureLoaded = false;
      this.pictureSet = null;
      this.coverLoader = null;
      this.clickCallback = null;
      LanguageManager.Instance.OnChangeLanguage -= this.OnLanguageChanged;
      DLC.Localization.SmartLocalizationManager.OnLanguageUpdated -= this.OnLanguageChanged;

      if (this.packageTexture != null && this.packageTexture.mainTexture != null)
      {
        // Only a texture with an empty name is destroyed; a named one is just detached from the
        // UITexture.
        if (string.IsNullOrEmpty(packageTexture.mainTexture.name))
        {
          NGUITools.Destroy(this.packageTexture.mainTexture);
        }

        this.packageTexture.mainTexture = null;
      }

      this.pictureSet = null;
      this._gameObject.Recycle();
      this._gameObject = null;
    }

    #endregion
    
    public virtual bool IsTextureLoaded { get { return this.isTextureLoaded; } }

    /// <summary>
    /// Relies on the CoverLoader found in Init; before Init, or when no child has one, coverLoader
    /// is null.
    /// </summary>
    public virtual bool IsVisible
    {
      get
      {
        return this.coverLoader.Visible;
      }
    }
  }
}
