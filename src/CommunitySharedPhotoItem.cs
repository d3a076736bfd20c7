/*
 * One thumbnail of a shared photo. Init stores the photo, loads its cover, and makes the button
 * pass the photo Id to the given callback. The cover is requested from LocalTextureLoader at once
 * if it already exists locally; otherwise MonoDownloader first fetches it from ExternalPathCover
 * to LocalPathCover. Dispose stops an unfinished download, releases the texture and destroys the
 * object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DLC;
using DLC.Downloader;
using Assets.Scripts.Shared;

public class CommunitySharedPhotoItem : MonoBehaviour, IHaveTexture
{
    public UITexture picView;
    public GameObject loading;
    public GameObject btnGoToPicture;
    private PostedPhoto _photo;
    private bool _isTextureLoaded;
    private TextureLoader.CoverLoader coverLoader;

    private DownloaderTask _task;

    public void Init(PostedPhoto photo, Action<int> clickPicture)
    {
        _photo = photo;
        initCover();

        UIEventListener.Get(btnGoToPicture).onClick = (x) =>
        {
            ActionExtensions.CallActionIfNotNull(clickPicture, _photo.Id);
        };
    }

    public void LocalTextureLoaded(List<UITexture> victims)
    {
        // Unity's overloaded null check means a call that arrives after the item was destroyed
        // only sets the flag.
        if (this != null && loading != null)
        {
            loading.SetActive(false);
        }
        _isTextureLoaded = true;
    }

    public bool IsTextureLoaded
    {
        get { return _isTextureLoaded; }
    }

    public bool IsVisible
    {
        get { return true; }
    }

    private void initCover()
    {
        if (_photo.isCoverExist)
        {
            UpdateCover();
        }
        else
        {
            _task = Singleton<MonoDownloader>.Instance.StartDownload(_photo.ExternalPathCover, _photo.LocalPathCover, (task) =>
            {
                // A failed download requests no cover.
                if (task.IsSuccesfull)
                {
                    UpdateCover();
                }
            });
        }
    }

    public virtual void UpdateCover()
    {
        if(this != null && _photo != null && picView != null)
        {
            LocalTextureLoader.RequestTexture(this, _photo.LocalPathCover, picView);
        }
    }

    public void Dispose()
    {
        if (_task != null && !_task.IsSuccesfull)
        {
            Singleton<MonoDownloader>.Instance.StopDownload(_task);
        }

        _isTextureLoaded = false;
        if (picView != null && picView.mainTexture != null)
        {
            // A texture with an empty name is destroyed; a named one is only detached from
            // picView.
            if (String.IsNullOrEmpty(picView.mainTexture.name) == true)
            {
                NGUITools.Destroy(picView.mainTexture);
            }
            else
            {
                picView.mainTexture = null;
            }
        }
        _photo = null;
        UIEventListener.Get(btnGoToPicture).onClick = null;
        NGUITools.Destroy(gameObject);
    }
}
