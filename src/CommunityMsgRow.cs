/*
 * Displays one community message row about friendship, either a request or an approval. Init
 * stores the message and the table-reposition callback, shows the receiver, picks the visible
 * section, loads the avatar and wires the buttons and the row itself to click handlers. Approving
 * or rejecting sends the answer through FriendsManager with OnAnswerSent as callback. Clicking the
 * row runs the base read handling before the read and unread texts are refreshed.
 */
using System;
using Messages;
using UnityEngine;

public class CommunityMsgRow : CommunityBaseMsgRow
{
    public UILabel Name;
    public UITexture spriteAvatar;
    public GameObject btnApproveFriendship;
    public GameObject btnRejectFriendship;
    public GameObject btnDelete;

    public GameObject sectionRequestFriend;
    public GameObject RequestFriendTextUnread;
    public GameObject RequestFriendTextRead;
    public GameObject sectionApproveFriendship;
    public GameObject ApproveFriendshipTextUnread;
    public GameObject ApproveFriendshipTextRead;

    public override void Init(int pos, AbstractMessage msg, Action repositionTable)
    {
        _msg = msg;
        _repositionTable = repositionTable;

        Name.text = _msg.Receiver;

        selectVisualTypeMsg();

        // A non-null avatar string goes through LoadAvatar; a null one is handed to the avatar
        // manager's local lookup instead.
        if(_msg.Avatar != null)
            LoadAvatar();
        else
            spriteAvatar.mainTexture = AvatarManager.Instance.GetLocalAvatar(_msg.Avatar);
            
        UIEventListener.Get(btnApproveFriendship).onClick = OnApproveClick;
        UIEventListener.Get(btnRejectFriendship).onClick = OnRejectClick;
        UIEventListener.Get(btnDelete).onClick = OnBtnDeleteClick;
        UIEventListener.Get(gameObject).onClick = OnBtnReadClick;

        SetColorBg(pos);
    }

    private void LoadAvatar()
    {
        // Strings containing "http" are fetched asynchronously from the server. Anything else is
        // treated as a Resources path and loaded at once. Both routes end in OnReceivedAvatar.
        if (_msg.Avatar.Contains("http"))
            AvatarManager.Instance.GetServerAvatar(_msg.Avatar, OnReceivedAvatar, true);
        else
        {
            Texture2D texture = Resources.Load<Texture2D>(DLC.URLManager.GetPathIconUsersInResources(_msg.Avatar.ToString()));
            OnReceivedAvatar(texture);
        }
    }

    private void OnReceivedAvatar(Texture2D tex)
    {
        Debug.Log("OnReceivedAvatars");
        // A null texture, such as from a failed load, leaves the current avatar in place.
        if(tex != null)
            spriteAvatar.mainTexture = tex;
    }

    public override void Dispose()
    {
        UIEventListener.Get(btnApproveFriendship).onClick = null;
        UIEventListener.Get(btnRejectFriendship).onClick = null;
        UIEventListener.Get(btnDelete).onClick = null;
        UIEventListener.Get(gameObject).onClick = null;
        NGUITools.Destroy(gameObject);
    }

    protected override void OnBtnReadClick(GameObject sender)
    {
        base.OnBtnReadClick(sender);
        selectVisualTypeMsg();
    }

    void OnApproveClick(GameObject sender)
    {
        FriendsManager.Instance.AnswerFriendship(_msg.Id, true, OnAnswerSent);
    }

    void OnRejectClick(GameObject sender)
    {
        FriendsManager.Instance.AnswerFriendship(_msg.Id, false, OnAnswerSent);
    }

    void selectVisualTypeMsg()
    {
        // Exactly one section is shown for the two friendship types, with the read or unread text
        // chosen by IsRead. Any other type leaves both sections as they were.
        if (_msg.Type == TYPE_COMMUNITY_MSG.FRIENDSHIP_REQUEST)
        {
            RequestFriendTextUnread.SetActive(!_msg.IsRead);
            RequestFriendTextRead.SetActive(_msg.IsRead);
            sectionRequestFriend.SetActive(true);
            sectionApproveFriendship.SetActive(false);
        }
        else if (_msg.Type == TYPE_COMMUNITY_MSG.FRIENDSHIP_APPROVAL)
        {
            ApproveFriendshipTextUnread.SetActive(!_msg.IsRead);
            ApproveFriendshipTextRead.SetActive(_msg.IsRead);
            sectionApproveFriendship.SetActive(true);
            sectionRequestFriend.SetActive(false);
        }
    }
}
