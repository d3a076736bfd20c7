/*
 * Builds a scrolling table of shared photo items, keyed by photo Id. CreateTableSharedPhoto adds
 * only photos not already present and that isNeedShow allows for the viewer, who is either the
 * owner or a friend, or neither. UpdateTable does nothing until Init has run, then adds new photos
 * and repositions at the end of the frame. Dispose disposes each item and destroys this section's
 * GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommunitySharedPhotoSection : MonoBehaviour
{

       public UIScrollView scrollPhoto;
    public UITable tablePhoto;

    private bool _isInit;
    private bool _isMyOrFriend; 
    private  Dictionary<int,CommunitySharedPhotoItem> _listSharedPhotoItem; 
    private Action<int> _clickSharedImg;
    /// <summary>
    /// Scrolling is enabled only when the number of items is above this: 9 items scroll, 8 do not.
    /// </summary>
    private int _maxColumnWithinScroll = 8;

    public void Init(Dictionary<int, PostedPhoto> infoPhotos, bool isMyOrFriend, Action<int> clickSharedImg)
    {
        _clickSharedImg = clickSharedImg;
        _isMyOrFriend = isMyOrFriend;
        _listSharedPhotoItem = new Dictionary<int, CommunitySharedPhotoItem>();
        CreateTableSharedPhoto(infoPhotos);
        _isInit = true;
    }

    public void CreateTableSharedPhoto(Dictionary<int, PostedPhoto> listPhoto)
    {
        foreach (KeyValuePair<int, PostedPhoto> pair in listPhoto)
        {

            // Keys already in the table are skipped, so repeated updates add only new photos.
            if (!_listSharedPhotoItem.ContainsKey(pair.Key))
            {
                AddPhoto(pair.Value);    
            }
        }
        scrollPhoto.enabled = _listSharedPhotoItem.Count > _maxColumnWithinScroll;
    }

    public void Reposition()
    {
        StartCoroutine(reposition());
    }

    private IEnumerator reposition()
    {
        yield return new WaitForEndOfFrame();
        tablePhoto.Reposition();
        scrollPhoto.ResetPosition();
    }

    public void Dispose()
    {
        foreach (var pair in _listSharedPhotoItem)
        {
            pair.Value.Dispose();
        }
        _listSharedPhotoItem.Clear();
        _clickSharedImg = null;
        NGUITools.Destroy(gameObject);
    }

    public void UpdateTable(Dictionary<int, PostedPhoto> listPhoto)
    {
        if (_isInit)
        {
            CreateTableSharedPhoto(listPhoto);
            Reposition();
        }
    }

    private void AddPhoto(PostedPhoto photo)
    {
        // Photos hidden by isNeedShow are not stored, so they are checked again on every update.
        if (photo.isNeedShow(_isMyOrFriend))
        {
            var am = NGUITools.AddChild(tablePhoto.gameObject, PrefabsManager.LoadPrefab(PhotoPrefab()));
            var behaviour = am.GetComponent<CommunitySharedPhotoItem>();
            behaviour.Init(photo, _clickSharedImg);
            _listSharedPhotoItem.Add(photo.Id, behaviour);
        }
    }

    /// <summary>
    /// Subclasses override this to build items from a different prefab.
    /// </summary>
    protected virtual PrefabsManager.PREFABS_FEATURES PhotoPrefab()
    {
        return PrefabsManager.PREFABS_FEATURES.COMMUNITY_SHARED_PHOTO_ITEM;
    }

}
