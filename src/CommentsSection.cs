/*
 * Shows the comment thread of one posted photo. Init asks CommentsManager for the list, and each
 * successful reply clears the table and rebuilds it with one CommentItem child per comment, in the
 * table's custom sort order. Posting a comment sends it, notifies the photo's owner and, on
 * success, reloads the whole list. The owning controller calls Init before the add button can be
 * used, because the click handler needs the stored photo. It calls Dispose when done, which
 * destroys the items and drops the sort handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Shared;
using Game.UI;
using SmartLocalization;
using UnityEngine;

public class CommentsSection : MonoBehaviour, ICommentSection
{
    public GameObject Loading;
    public GameObject BtnAddComment;
    public UIInput InputComments;
    public UITable TableComment;
    public UIScrollView ScrollComments;
    /// <summary>
    /// Holds the created items so ClearTable and RemoveComment can dispose them; the no-comments
    /// label is shown whenever this list is empty.
    /// </summary>
    private List<CommentItem> _listCommentItems;
    private int _indexPhoto;
    private PostedPhoto photo;
    public UILabel NoCommentsLabel;

    public void Init(PostedPhoto photo)
    {
        _indexPhoto = photo.Id;
        this.photo = photo;
        _listCommentItems = new List<CommentItem>();
        Loading.SetActive(true);
        // The table orders its children with this comparison when it repositions; Dispose removes
        // it by setting the delegate to null.
        TableComment.onCustomSort += SortingComparison.SortByCreationPictureSetTimeReverse;
        InputComments.defaultText = LanguageManager.Instance.GetTextValue("Write_comment");
        CommentsManager.Instance.GetCommentsList(_indexPhoto, OnReceivedComments);
    }

    public void SubscribeBtn()
    {
        UIEventListener.Get(BtnAddComment).onClick = OnBtnAddCommentClick;
    }

    public void UnsubscribeBtn()
    {
        UIEventListener.Get(BtnAddComment).onClick = null;
    }

    public void Reposition()
    {
        StartCoroutine(RepositionDelay());
    }

    public void RemoveComment(CommentItem comment)
    {
        // Items this section does not track are ignored, but the empty label is refreshed in
        // either case.
        if (_listCommentItems.Contains(comment))
        {
            _listCommentItems.Remove(comment);
            comment.Dispose();
            Reposition();
        }
        NoCommentsLabel.gameObject.SetActive(_listCommentItems.Count <= 0);
    }

    /// <summary>
    /// Appends without clearing, so callers clear first to keep a reload from duplicating items.
    /// Each item receives this section and its comment.
    /// </summary>
    private void SetTableComments(List<Comment> listComments)
    {
        foreach (var comment in listComments)
        {
            var commentItem = NGUITools.AddChild(TableComment.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.INFO_SHARING_PHOTO_COMMENT_ITEM));
            var commentScript = commentItem.GetComponent<CommentItem>();
            commentScript.Init(this, comment);
            _listCommentItems.Add(commentScript);

        }
        NoCommentsLabel.gameObject.SetActive(_listCommentItems.Count <= 0);
        Reposition();
    }

    /// <summary>
    /// Waiting until the end of the frame lets this frame's additions and disposals take effect
    /// before the table lays out its children and the scroll view returns to its start.
    /// </summary>
    private IEnumerator RepositionDelay()
    {
        yield return new WaitForEndOfFrame();
        TableComment.Reposition();
        ScrollComments.ResetPosition();

    }

    private void ClearTable()
    {
        while (_listCommentItems.Count > 0)
        {
            // A destroyed item compares as null under Unity's equality, so it is skipped. It is
            // still removed from the head of the list, which lets the loop finish.
            if (_listCommentItems[0] != null)
                _listCommentItems[0].Dispose();
            _listCommentItems.Remove(_listCommentItems[0]);
        }
    }

    public void Dispose()
    {
        TableComment.onCustomSort = null;
        ClearTable();
    }

    #region SERVER_EVENTS

    private void OnReceivedComments(bool isOk, List<Comment> listComments)
    {
        // Unity's overloaded == is true once this component has been destroyed, so a reply that
        // arrives after closing is dropped.
        if (this == null) return;
        // The spinner hides only on success; after a failed request it stays visible.
        Loading.SetActive(!isOk);
        if (isOk)
        {
            ClearTable();
            SetTableComments(listComments);
        }
    }

    private void OnCommentSent(bool isOk)
    {
        if (this == null) return;
        if (isOk)
            CommentsManager.Instance.GetCommentsList(_indexPhoto, OnReceivedComments);
	}

    #endregion

    #region USER_ACTION_EVENTS

    private void OnBtnAddCommentClick(GameObject sender)
    {
        CommentsManager.Instance.AddComment(_indexPhoto, InputComments.value, OnCommentSent);
        CommentsManager.Instance.RecieveMessageForOwner(_indexPhoto, photo.Player.HardwareID);
        // The input is cleared at once and does not wait for the send result.
        InputComments.value = null;
    }

    #endregion
}
