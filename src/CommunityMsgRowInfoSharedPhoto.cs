/*
 * Displays a community message row about a shared photo: an approval, a rejection or a new
 * comment. Init works out the photo's index in the posted picture set and, when that index is
 * valid, fetches the posted photo. It then loads the photo's cover from the local file, or
 * downloads it first. LocalTextureLoader reports back through the IHaveTexture members, which hide
 * the loading indicator. Clicking the picture button may open the photo and always marks the
 * message read. Deleting takes the same success path as an answered message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DLC.Downloader;
using Messages;
using Assets.Scripts.Shared.Engine.UI;
using Game.UI;
using UnityEngine;

public class CommunityMsgRowInfoSharedPhoto : CommunityBaseMsgRow, IHaveTexture
{
    public UITexture Img;
    public UILabel labelReadMsg;
    public UILabel labelUneadMsg;
    public GameObject btnDelete;
    public GameObject loading;
    public GameObject btnGoToPicture;
    public GameObject RejectPhoto;

    bool _isTextureLoaded;
    DLC.Picture _pic;

    public override void Init(int pos, AbstractMessage msg, Action repositionTable)
    {
        // The rejection badge is hidden first and shown again below only for IMAGE_REJECTED.
        RejectPhoto.SetActive(false);

        _msg = msg;

        // Approved and rejected messages are read as sharing messages, and every other type as a
        // comment message, to get the picture set index.
        if (msg.Type == TYPE_COMMUNITY_MSG.IMAGE_APPROVED
            || msg.Type == TYPE_COMMUNITY_MSG.IMAGE_REJECTED)
        {
            var temp = new Messages.InfoSharingMessage(msg);
            IndexInPictureSet = temp.IndexInPictureSet;
        }
        else
        {
            var temp = new Messages.InfoCommentMessage(msg);
            IndexInPictureSet = temp.IndexInPictureSet;
        }

        _repositionTable = repositionTable;

        // A negative index skips the photo lookup, so no cover is requested and LocalTextureLoaded
        // is never reached.
        if (IndexInPictureSet >= 0)
        {
            PostingPhotoManager.Instance.GetSharingPhoto(_msg.PhotoId, (isSucces, photo) => {
                if(isSucces)
                   initCover(photo);
            });
        }

        if (msg.Type == TYPE_COMMUNITY_MSG.IMAGE_REJECTED) 
        {
            RejectPhoto.SetActive(true);
        }

        SetColorBg(pos);
        UpdateText();
        UIEventListener.Get(btnDelete).onClick = OnBtnDeleteClick;
        UIEventListener.Get(btnGoToPicture).onClick =OnMessageClick;
    }

    int IndexInPictureSet = -1; // индекс в этом массиве выложенных картинок

    private void OnMessageClick(GameObject sender)
    {
        // Comment messages never open the photo, and neither do messages whose index is absent
        // from the local posted info. The photo is opened by its server index, not the local one.
        if (_msg.Type != TYPE_COMMUNITY_MSG.IMAGE_COMMENT && PostingPhotoManager.Instance.LocalMyInfo.isContainsPictureSetIndex(IndexInPictureSet))
        {
            var communityViewController = NavigationController.TopViewController as CommunityViewController;
            communityViewController.ClickSharedPhoto(PostingPhotoManager.Instance.LocalMyInfo.GetServerIndex(IndexInPictureSet));
        }
        MessagesManager.Instance.ReadMessages(_msg);
        UpdateText();
    }

    public void UpdateCover(PostedPhoto photo)
    {
        // Unity's null check catches a row destroyed before an asynchronous download or texture
        // request finishes.
        if (this != null && Img != null)
        {
            LocalTextureLoader.RequestTexture(this, photo.LocalPathCover, Img);
        }
    }

    private void initCover(PostedPhoto photo)
    {
        // An existing local cover file is used directly. Otherwise the cover is downloaded to that
        // path and loaded only if the download succeeds.
        if (File.Exists(photo.LocalPathCover))
        {
            UpdateCover(photo);
        }
        else
        {
            MonoDownloader.Instance.StartDownload(photo.ExternalPathCover, photo.LocalPathCover, (task) =>
            {
                if (task.IsSuccesfull && photo != null)
                {
                    UpdateCover(photo);
                }
            });
        }
    }


    public void LocalTextureLoaded(List<UITexture> victims)
    {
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

    public override void Dispose()
    {
        UIEventListener.Get(btnDelete).onClick = null;
        UIEventListener.Get(btnGoToPicture).onClick = null;
        if (Img != null && Img.mainTexture != null)
        {
            // Only a texture with an empty name is destroyed; a named one is just detached.
            if (String.IsNullOrEmpty(Img.mainTexture.name))
            {
                NGUITools.Destroy(Img.mainTexture);
            }
            Img = null;
        }
        NGUITools.Destroy(gameObject);
    }

    void UpdateText()
    {
        labelReadMsg.gameObject.SetActive(_msg.IsRead);
        labelUneadMsg.gameObject.SetActive(!_msg.IsRead);
        UILabel visibleLabel = _msg.IsRead ? labelReadMsg : labelUneadMsg;
        // For example, IMAGE_REJECTED with an empty Message shows the localized
        // Shared_Image_Disapproved_Notification, while a non-empty Message is shown as is.
        if (_msg.Type == TYPE_COMMUNITY_MSG.IMAGE_APPROVED)
        {
            visibleLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Shared_Image_Success_Notification");
        }
        else if (_msg.Type == TYPE_COMMUNITY_MSG.IMAGE_COMMENT)
        {
            visibleLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("New_Comment_Notification");
        }
        else if (_msg.Message != string.Empty)
        {
            visibleLabel.text = _msg.Message;
        }
        else
        {
            visibleLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Shared_Image_Disapproved_Notification");
        }        
    }

    protected override void OnAnswerSent(bool isSuccess)
    {
        // On success the message is removed, the message alert counter drops by one, the row
        // destroys itself and the table is repositioned to close the gap.
        if (isSuccess)
        {
            MessagesManager.Instance.DeleteMessage(_msg);
            ManagerInGameAlert.Instance.UpdateCountAlert(typeof(MsgsAlert), -1);
            Dispose();
            if (_repositionTable != null)
                _repositionTable();
        }
    }
    protected override void OnBtnDeleteClick(GameObject sender)
    {
        OnAnswerSent(true);
    }
}
