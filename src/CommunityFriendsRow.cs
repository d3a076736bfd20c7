/*
 * One row of the friends table, showing avatar, position, name and cup count. The menu button
 * registers this row's OnFriendRemoved with FriendsManager and hands the friend and the button's
 * transform to the shared context menu. A successful removal destroys the row and asks the table
 * to reposition. Avatars that are not ready show the local internal avatar while a coroutine polls
 * for the real one.
 */
using System;
using System.Collections;
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI.ColorControls;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Socialization;

public class CommunityFriendsRow : MonoBehaviour
{
    public UITexture spriteAvatar;
    public UILabel labelPosition;
    public UILabel labelName;
    public UILabel labelScore;
    public UISprite bg;
    public GameObject btnContextMenu;

    [HideInInspector]
    public string HardwareID;

    private FriendsInfo _info;
    private Action<FriendsInfo, Transform> _openContextMenu;
    private Action _repositionTable;

    public void Init(FriendsInfo info, int position, Action<FriendsInfo, Transform> openContextMenu, Action reposition)
    {
        _info = info;
        _openContextMenu = openContextMenu;
        _repositionTable = reposition;
        spriteAvatar.mainTexture = getAvatar(_info.player);

        labelPosition.text = position.ToString();
        labelName.text = _info.player.UserName;
        labelScore.text = _info.cups.ToString();
        // isCurrentUser is fixed to false here, so SetColorBg picks the color from position parity
        // alone.
        bool isCurrentUser = false;

        SetColorBg(isCurrentUser, position);

        UIEventListener.Get(btnContextMenu).onClick = OnBtnContextMenuClick;
    }

    public void UpdateSprite(Texture avatar)
    {
        spriteAvatar.mainTexture = avatar;
    }

    public void Dispose()
    {
        UIEventListener.Get(btnContextMenu).onClick = null;
        _openContextMenu = null;
        StopCoroutine(waitAvatar());
        NGUITools.Destroy(gameObject);
    }
 
    #region PRIVATE
    private void OnBtnContextMenuClick(GameObject sender)
    {
        // The assignment replaces any earlier callback, so the row whose menu was opened last
        // handles the next removal result.
        FriendsManager.Instance.OnRemovedFriend = OnFriendRemoved;
        _openContextMenu(_info, btnContextMenu.transform);
    }

    /// <summary>
    /// A loaded external avatar is used directly; otherwise the local avatar for InternalAvatar is
    /// returned, and while isExistUrl is true or the image state is not IS_READY, waitAvatar swaps
    /// in AvatarTexture later.
    /// </summary>
    private Texture getAvatar(PlayerInfo info)
    {
        Texture avatar = null;
        if (!string.IsNullOrEmpty(info.ExternalAvatar) == true)
        {
            if(info.isAvatarReady == true)
            {
                avatar = info.AvatarTexture;
            }
            else
            {
                avatar = AvatarManager.Instance.GetLocalAvatar(info.InternalAvatar);
                if(AvatarManager.Instance.isExistUrl(info.ExternalAvatar) || info.ImageState != UserInfoState.IS_READY)
                {
                    StartCoroutine(waitAvatar());
                }
            }
        }
        else
        {
            avatar = AvatarManager.Instance.GetLocalAvatar(info.InternalAvatar);
        }

        return avatar;
    }

    /// <summary>
    /// On failure the row stays, OnRemovedFriend remains set, and only a no-internet popup appears.
    /// </summary>
    private void OnFriendRemoved(bool isSuccess)
    {
        if (isSuccess)
        {
            Dispose();
            _repositionTable.CallActionIfNotNull();
            FriendsManager.Instance.OnRemovedFriend = null;
        }
        else
        {
            StandardPopUp.ShowNoInternetPopUpInCommunity();
        }
    }

    private void SetColorBg(bool isCurrentUser, int position)
    {
        if (isCurrentUser == true)
        {
            bg.color = ColorManager.GetColor(ColorManager.KEY_COLOR.Active_Good);
        }
        else if (position % 2 == 0)
        {
            bg.color = ColorManager.GetColor(ColorManager.KEY_COLOR.Disabled_Good);
        }
        else
        {
            bg.color = new Color(77f / 255f, 79f / 255f, 87f/ 255f);
        }
    }

    private IEnumerator waitAvatar()
    {
        // Polls once per fixed update and ends only after both conditions are false.
        while (AvatarManager.Instance.isExistUrl(_info.player.ExternalAvatar) || _info.player.ImageState != UserInfoState.IS_READY)
        {
            yield return new WaitForFixedUpdate();
        }

        spriteAvatar.mainTexture = _info.player.AvatarTexture;

        yield return null;
    }
    #endregion
}
