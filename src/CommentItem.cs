/*
 * Shows one comment as a Unity list item: Init fills the author name, comment text and avatar,
 * then wires the avatar and delete-button clicks. Every other member reads the stored comment, so
 * Init must run first. A confirmed delete asks the owning comment section to remove this item.
 * Dispose unhooks the click handlers, may destroy the avatar texture, and destroys the item's game
 * object.
 */
using System;
using Assets.Scripts.Shared.Socialization;
using UnityEngine;
using Assets.Scripts.Shared;

public class CommentItem : MonoBehaviour, IComparableByCreationDate
{
    public UITexture AvatarTexture;
    public UILabel labelName;
    public UILabel labelComment;
    public GameObject btnDelete;

    private bool isMe;
    private Comment _comment;
    private ICommentSection _commentSection;

    public CommentItem() {}

    public DateTime CreationDateTime
    {
        // Before Init there is no comment, so the item reports DateTime.MinValue and sorts as the
        // earliest.
        get { return _comment != null ? _comment.DateCreated : DateTime.MinValue; }
    }

    public void Init(ICommentSection commentSection, Comment comment)
    {
        // The author counts as the local player when the hardware IDs match; that player's own
        // profile supplies the name and avatar.
        isMe = comment.Author.HardwareID.Equals(MyProfileManager.Instance.Profile.player.HardwareID);
        _comment = comment;
        _commentSection = commentSection;
        labelComment.text = comment.Comments;
        if (isMe)
        {
            AvatarTexture.mainTexture = getMeAvatar();
            labelName.text = MyProfileManager.Instance.Profile.player.UserName;
        }
        else
        {
            labelName.text = comment.Author.UserName;
            // An Avatar string longer than two characters triggers an asynchronous server fetch
            // keyed by FacebookUserID. Shorter values are resolved locally.
            if (_comment.Author.Avatar.Length > 2)
            {
                AvatarManager.Instance.GetServerAvatar(_comment.Author.FacebookUserID, OnReceivedAvatar, true);
            }
            else
            {
                AvatarTexture.mainTexture = AvatarManager.Instance.GetLocalAvatar(_comment.Author.Avatar);
            }
        }
        UIEventListener.Get(AvatarTexture.cachedGameObject).onClick = onAvatarClick;
        initDeleteButton();
    }

    private Texture getMeAvatar()
    {
        if (MyProfileManager.Instance.Profile.player.isAvatarReady)
        {
            return MyProfileManager.Instance.Profile.player.AvatarTexture;
        }
        else
        {
            return AvatarManager.Instance.GetLocalAvatar(MyProfileManager.Instance.Profile.player.InternalAvatar);
        }
    }

    private void initDeleteButton()
    {
        // Delete stays hidden unless the viewer opened their own photo or wrote this comment.
        if (Game.UI.InfoSharingPhotoViewController.IsOpenedMyPhoto || _comment.Author.HardwareID.Equals(MyProfileManager.Instance.Profile.player.HardwareID))
        {
            btnDelete.SetActive(true);
            UIEventListener.Get(btnDelete).onClick = onDeleteClick;
        }
    }

    private void onDeleteClick(GameObject sender)
    {
        // Deletion is by the comment's Index. The result arrives in the callback, so the item is
        // removed only after the server reports success.
        CommentsManager.Instance.DeleteComment(_comment.Index, isSuccess => {
            if (isSuccess)
            {
                _commentSection.RemoveComment(this);
            }
            else
            {
                StandardPopUp.ShowNoInternetPopUp();
            }
        });
    }

    private void onAvatarClick(GameObject sender)
    {
        CommunityProfileManager.Instance.OpenUserProfile(_comment.Author);
    }

    private void OnReceivedAvatar(Texture2D tex)
    {
        Debug.Log("OnReceivedAvatars");
        // A null download keeps whatever texture is already shown.
        if (tex != null)
        {
            AvatarTexture.mainTexture = tex;
        }
    }

    public void Dispose()
    {
        UIEventListener.Get(btnDelete).onClick = null;
        UIEventListener.Get(AvatarTexture.cachedGameObject).onClick = null;
        // Only unnamed textures on other players' comments are destroyed. Named textures and the
        // local player's avatar are left alone.
        if (AvatarTexture.mainTexture != null && AvatarTexture != null
            && AvatarTexture.mainTexture != null 
            && string.IsNullOrEmpty(AvatarTexture.mainTexture.name) 
            && !isMe)
        {
            Destroy(AvatarTexture.mainTexture);
        }
        Destroy(gameObject);
    }
}
