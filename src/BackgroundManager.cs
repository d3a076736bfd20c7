/*
 * Static front for choosing, downloading and displaying the backgrounds listed in
 * Content.Backgrounds. The current background falls back lazily to the entry named by
 * DEFAULT_BACKGROUND_NAME, and Init switches to an entry flagged active. ApplyBackground checks
 * that the background is local or the network is reachable, marks it as the only active entry, and
 * saves. It then loads its image into the registered BackgroundGameObject, downloading the file
 * first if needed. A lazily created shared instance serves as the IHaveTexture sink for
 * LocalTextureLoader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Shared;
using DLC;
using DLC.Downloader;
using UnityEngine;

public class BackgroundManager : IHaveTexture
{
    private bool _textureLoaded = false;
    public class BackgroundManagerEventArgs : EventArgs
    {
        public BackgroundManagerEventArgs(string backgroundName)
        {
            this.backgroundName = backgroundName;
        }

        public string backgroundName { get; set; }
    }

    private const string DEFAULT_BACKGROUND_NAME = "Background_1";

    private static BackgroundManager sharedInstance;

    /// <summary>
    /// Created on first use; RequestTexture uses it as the callback target for LocalTextureLoader.
    /// </summary>
    private static BackgroundManager GetInstance
    {
        get
        {
            if (sharedInstance == null)
            {
                sharedInstance = new BackgroundManager();
            }
            return sharedInstance;
        }
    }

    public static bool IsReady;

    private static BackgroundGameObject currentBackgroundObject;
    public static DLC.Background _currentBackground = null;

    public static event EventHandler<BackgroundManagerEventArgs> OnCoverDownloaded;
    public static event EventHandler<BackgroundManagerEventArgs> OnBackgroundDownloaded;

#region public
    public BackgroundManager()
    {
        IsReady = false;
        CurrentBackground = _currentBackground;
    }

    public static Background CurrentBackground
    {
        // If no default entry exists the getter returns null without caching it, so the lookup
        // repeats on the next read.
        get { return _currentBackground ?? (_currentBackground = GetDefaultBackground()); }
        set { _currentBackground = value; }
    }

    static Background GetDefaultBackground()
    {
        return Content.Backgrounds.ContainsKey(DEFAULT_BACKGROUND_NAME)
            ? Content.Backgrounds[DEFAULT_BACKGROUND_NAME]
            : null;
    }
     

    public static void SetBackgroundObject(BackgroundGameObject backgroundObject)
    {
        currentBackgroundObject = backgroundObject;
        // Applies whatever is current as soon as a display object registers; a null current
        // background makes ApplyBackground return false and nothing is shown.
        ApplyBackground(CurrentBackground);
    }

    public static void Init()
    {
        // The loop does not break, so if several entries are active the last one in enumeration
        // order wins, and with none active the current background is unchanged.
        foreach (var background in Content.Backgrounds.Values)
        {
            if (background.IsActive)
            {
                CurrentBackground = background;
            }
        }
    }

    public static void DownloadBackgroundsPack()
    {
        foreach (DLC.Background item in Content.Backgrounds.Values)
        {
            // Each entry gets at most one request per call: a missing cover is fetched first, and
            // the full background is requested only on a later call once the cover is available.
            if (!item.isCoverAvailable)
            {
                RequestCover(item);
            }
            else if (!item.isBackgroundAvailable)
            {
                RequestBackground(item);
            }
        }
    }

    private static void RequestBackground(DLC.Background bg)
    {
        LoadTexture(bg.Name, bg.ExternalBackgroundPath, bg.LocalBackgroundPath, OnBackgroundDownloaded);
    }

    private static void RequestCover(DLC.Background bg)
    {
        LoadTexture(bg.Name, bg.ExternalCoverPath, bg.LocalCoverPath, OnCoverDownloaded);
    }

    private static void LoadTexture(string backgroundName, string externalPath, string localpath, EventHandler<BackgroundManagerEventArgs> OnDownloaded)
    {
        var args = new BackgroundManagerEventArgs(backgroundName);
        // When the local file already exists no download starts and the handler is called
        // immediately.
        if (!File.Exists(localpath))
            Singleton<MonoDownloader>.Instance.StartDownload(externalPath, localpath, task => 
            {
                // The event is passed by value, so the invocation list is the one captured when
                // LoadTexture was called; subscribers added during the download are not notified.
                if (OnDownloaded != null)
                        OnDownloaded(sharedInstance, args);
            });
        else if (OnDownloaded != null)
            OnDownloaded(sharedInstance, args);
    }

    /// <returns>resault of the allow to apply background</returns>
    public static bool ApplyBackground(Background background)
    {
        // Returns false and changes nothing when the background is null, or when it is neither
        // local nor reachable over the network.
        if (isCanApplyBackground(background))
        {
            CurrentBackground = background;

            foreach (Background item in Content.Backgrounds.Values)
            {
                // Entries are matched by Name, and the same Name is used as the dictionary key to
                // set the flags.
                if (item.Name == background.Name)
                {
                    Content.Backgrounds[item.Name].IsActive = true;
                }
                else
                {
                    Content.Backgrounds[item.Name].IsActive = false;
                }
            }
            // The active flags are saved before the texture is loaded, so the choice persists even
            // if the image load does not finish.
            ContentLoader.Save();

            ApplyBackgroundToTexture(background);
            return true;
        }
        return false;
    }

    private static bool isCanApplyBackground(Background background)
    {
        return background != null &&
            (background.isBackgroundAvailable || Application.internetReachability != NetworkReachability.NotReachable);
    }

    private static void ApplyBackgroundToTexture(Background background)
    {
        if(background.isBackgroundAvailable)
        {
            RequestTexture(CurrentBackground.LocalBackgroundPath, GetCurrentBackgroundObjectTexture());
        }
        else if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            // The callback reads CurrentBackground when the download completes, so if another
            // background was applied in the meantime, that one's local path is loaded.
            LoadTexture(background.Name, CurrentBackground.ExternalBackgroundPath, CurrentBackground.LocalBackgroundPath,
                    (sender, args) =>
                    {
                        RequestTexture(CurrentBackground.LocalBackgroundPath, GetCurrentBackgroundObjectTexture());
                    }
            );
        }
    }

    private static UITexture GetCurrentBackgroundObjectTexture()
    {
        // With no registered BackgroundGameObject, the loader receives a null texture target.
        return currentBackgroundObject == null ? null : currentBackgroundObject.GetTexture();
    }

    static void RequestTexture(string path, UITexture texture)
    {
        LocalTextureLoader.RequestTexture(GetInstance, path, texture);
    }

    public static void DisposeBackground()
    {
        if (currentBackgroundObject != null)
        {
            currentBackgroundObject.Dispose();
        }
    }

    #region Textures
    public void LocalTextureLoaded(List<UITexture> victims)
    {
        if (currentBackgroundObject != null)
        {
            // Turning the object off and on again runs its components' OnDisable and OnEnable
            // handlers after a new texture arrives.
            currentBackgroundObject.gameObject.SetActive(false);
            currentBackgroundObject.gameObject.SetActive(true);
        }
        _textureLoaded = true;
    }

    public bool IsTextureLoaded
    {
        get { return _textureLoaded; }
    }

    public bool IsVisible
    {
        get { return true; }
    }
    #endregion
    #endregion
}
