/*
 * Tracks the player's posted photos against a local record of which pictures were posted. The
 * posted list lives in the profile held by MyProfileManager, and LocalMyInfo maps server ids to
 * picture set indices; LocalSocialInfo is a second record of the same kind in another file.
 * Profile photos absent from LocalMyInfo count as missing, and LoadMissingPhotos hands them, or
 * SocialMissingPhotos, to a SyncMyImagesManager that downloads images and covers, reporting per
 * photo and once overall.
 */
using System;
using System.Collections.Generic;
using Utils;
using BestHTTP;
using DLC;
using SimpleJSON;
using UnityEngine;
using Assets.Scripts.Shared.Socialization;

public class PostingPhotoManager: BaseServerRequest
{

    private static PostingPhotoManager _instance;
    public LocalInfoSharedMyImages LocalMyInfo;
    public LocalInfoSharedSocialPhotos LocalSocialInfo;
    public List<PostedPhoto> SocialMissingPhotos = new List<PostedPhoto>();
    /// <summary>
    /// Pending callback for the next successful merge of my shared photos; it is called once and
    /// then cleared.
    /// </summary>
    private Action<Dictionary<int, PostedPhoto>> _onReceivedMySharedPhoto;
    DateTime _lastUpdate = System.DateTime.MinValue;

    private SyncMyImagesManager _syncMyImages;

    public PostingPhotoManager()
    {
        LocalMyInfo = new LocalInfoSharedMyImages();
        LocalSocialInfo = new LocalInfoSharedSocialPhotos();
        _syncMyImages = new SyncMyImagesManager();
    }


    public static PostingPhotoManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PostingPhotoManager();
            }

            return _instance;
        }
    }

    public  Dictionary<int, PostedPhoto> ListPostedPhoto
    {
        get { return MyProfileManager.Instance.Profile.ListPostedPhoto; }
    }


    /// <summary>
    /// Single reused buffer for GetMissingPhoto: every read of that property clears and refills it,
    /// so a list obtained earlier changes under the caller.
    /// </summary>
    List<PostedPhoto> _missingPictures = new List<PostedPhoto>();

    #region Public Functions

    public void PostPhoto (Picture pic,  Texture2D tex, bool isOnlyFriend, string description, Action<bool> callback)
    {
        byte[] image = tex.EncodeToJPG();
        byte[] cover = System.IO.File.Exists(pic.CoverPath) ? System.IO.File.ReadAllBytes(pic.CoverPath) : image;
        SocialRequest("photos/post", (req, resp) =>
        {
            OnPostedPhoto(req, resp, pic.IndexInPictureSet);
            callback.CallActionIfNotNull(isSuccess(resp, req));
        }, "description", description, "friendsOnly", isOnlyFriend.ToString(), "image", Convert.ToBase64String(image), "cover", Convert.ToBase64String(cover)).Send();
    }

    public void GetAllMySharingPhotos(Action<Dictionary<int, PostedPhoto>> onReceivedMySharedPhoto)
    {
        _onReceivedMySharedPhoto = onReceivedMySharedPhoto;
        GetSharingPhotos(MyProfileManager.Instance.Profile.player.HardwareID, TYPE_SORT.DEFAULT, int.MaxValue, 0, OnReceivedMySharedPhoto);
    }


    public void GetSharingPhotos(string hwid, TYPE_SORT sort, int count, int offset, Action<bool, Dictionary<int, PostedPhoto>> callback)
    {
        SocialRequest("photos", (req, resp) => OnReceivedSharedPhoto(resp, req, callback), "player", hwid, "sort", sort.ToString(), "count", count.ToString(), "offset", offset.ToString()).Send();
    }

    public void GetLastPublicPhotos(string hwid, TYPE_SORT sort, int count, int offset, Action<bool, Dictionary<int, PostedPhoto>> callback)
    {
        SocialRequest("photos/public", (req, resp) => OnReceivedSharedPhoto(resp, req, callback), "player", hwid, "sort", sort.ToString(), "count", count.ToString(), "offset", offset.ToString()).Send();
    }


    public void DeletePhoto (int indexPhoto,  Action<Boolean> onDeletePhoto)
    {
        SocialRequest("photos/delete", (req, resp) => OnDelete(isSuccess(resp, req), indexPhoto, onDeletePhoto), "id", indexPhoto.ToString()).Send();
    }

    
    public void GetSharingPhoto (int indexPhoto,  Action<bool,PostedPhoto> callback)
    {
        SocialRequest("photo", (req, resp) => callback(isSuccess(resp, req), isSuccess(resp, req) ? readPhoto(JSON.Parse(resp.DataAsText)) : null), "id", indexPhoto.ToString()).Send();
    }

    public void LikePhoto (int indexPhoto, Action<bool> onLiked)
    {
        SocialRequest("photos/like", (req, resp) => onLiked(isSuccess(resp, req)), "id", indexPhoto.ToString()).Send();
    }

    // Answers whether the player has liked the photo already.
    public void IsLikedPhoto (int indexPhoto, Action<bool, bool> onAnswer)
    {
        SocialRequest("photos/liked", (req, resp) => onAnswer(isSuccess(resp, req), isSuccess(resp, req) && JSON.Parse(resp.DataAsText)["result"].AsBool), "id", indexPhoto.ToString()).Send();
    }

    #endregion

    #region Callback

    void OnReceivedSharedPhoto( HTTPResponse resp, HTTPRequest req,  Action<bool, Dictionary<int, PostedPhoto>> callback)
    {
        var list = new Dictionary<int, PostedPhoto>();
        if (isSuccess(resp, req))
        {
            foreach (JSONNode node in JSON.Parse(resp.DataAsText).AsArray)
            {
                PostedPhoto photo = readPhoto(node);
                list[photo.Id] = photo;
            }
        }
        CallbackReceivedSharedPhoto(callback, isSuccess(resp, req), list);
    }

    private static PostedPhoto readPhoto(JSONNode node)
    {
        var photo = new PostedPhoto(node);
        photo.Player.IsMe = photo.Player.HardwareID == MyProfileManager.Instance.Profile.player.HardwareID;
        return photo;
    }

    private void CallbackReceivedSharedPhoto( Action<bool, Dictionary<int, PostedPhoto>> callback, bool isSuccess,
        Dictionary<int, PostedPhoto> list)
    {
        if (callback != null)
        {
            callback(isSuccess, list);
        }
    }


    private void OnReceivedMySharedPhoto(bool isSuccess, Dictionary<int, PostedPhoto> listPhoto)
    {
        if (isSuccess) {
           foreach (var photo in listPhoto)
           {
               // Only new server ids are added; an id already in the profile keeps its old
               // PostedPhoto object.
               if (!ListPostedPhoto.ContainsKey(photo.Key))
               {
                   ListPostedPhoto.Add(photo.Key,photo.Value);   
               }
           }
            // On failure nothing is called and the pending callback stays set for a later
            // successful reply.
            _onReceivedMySharedPhoto.CallActionIfNotNull(ListPostedPhoto);
            _onReceivedMySharedPhoto = null;
        }
    }

    private  void OnPostedPhoto(HTTPRequest req, HTTPResponse resp, int pictureSetIndex)
    {
        if (isSuccess(resp,req))
        {
            var json = JSONNode.Parse(resp.DataAsText);
            // The reply's result field carries the new photo's server id, recorded against the
            // picture set it was posted from.
            var serverIndex = json["result"].AsInt;
            LocalMyInfo.AddInfoPhoto(serverIndex, pictureSetIndex);
        }
    }

    private void OnDelete (bool isSuccess, int indexPhoto,  Action<Boolean> onDeletePhoto)
    {
        if (isSuccess)
        {
            // The local record and the profile list both drop the id before the caller hears of
            // success.
            LocalMyInfo.DeleteInfoPhoto(indexPhoto);
            if (ListPostedPhoto.ContainsKey(indexPhoto))
                 ListPostedPhoto.Remove(indexPhoto);
            onDeletePhoto.CallActionIfNotNull(true);
        }
        else
        {
            onDeletePhoto.CallActionIfNotNull(false);
        }
    }
    #endregion

      public bool IsMyImageMatchSharedPhoto {
        get {
            return GetMissingPhoto.Count == 0;
        }
    }

    private List<PostedPhoto> GetMissingPhoto 
    {
        get
        {
            _missingPictures.Clear();
            // Example: the profile lists ids 5, 7 and 9 and LocalMyInfo knows only 5, so the
            // buffer ends up holding the photos for 7 and 9.
            foreach (var item in ListPostedPhoto) {
                if (!LocalMyInfo.isContainsServerIndex(item.Key))
                {
                    _missingPictures.Add(item.Value);
                }
            }
            return _missingPictures; 
        }
    }

    public void LoadMissingPhotos(Action<ServerMyImagesTextures> onLoadedOnePicture, Action<bool> onLoadedAllPicture,bool isMy)
    {
        if (isMy)
        {
            // The list argument is read first; IsMyImageMatchSharedPhoto then reads
            // GetMissingPhoto again, clearing and refilling that same buffer with the same photos
            // before the call runs.
            LoadSelectMissingPhotos(onLoadedOnePicture,onLoadedAllPicture,GetMissingPhoto,!IsMyImageMatchSharedPhoto); 
        }else{
            LoadSelectMissingPhotos(onLoadedOnePicture,onLoadedAllPicture,SocialMissingPhotos,SocialMissingPhotos.Count >0); 
        }
    }

    private void LoadSelectMissingPhotos(
      Action<ServerMyImagesTextures> onLoadedOnePicture,
      Action<bool> onLoadedAllPicture,
      List<PostedPhoto> listForLoad, 
      bool isNeedLoad)
    {
        // When offline or with nothing to load, no task is queued and the caller gets false at
        // once.
        if (Utils.InternetStatus.IsInternetAvailable && isNeedLoad)
        {
            _syncMyImages.AddTasks(listForLoad, onLoadedOnePicture);
            _syncMyImages.LoadAll(onLoadedAllPicture);

        } else
        {
            onLoadedAllPicture.CallActionIfNotNull(false);
        }
            

    }

    public void DisposeSyncMyImageManager()
    {
        SocialMissingPhotos.Clear();
        // Drops the social list and every queued or finished download together with its callbacks.
        _syncMyImages.Dispose();
    }




}
