/*
 * Friends sub-tab that builds one CommunityFriendsRow per friend, numbered from 1, and shares a
 * single context menu among all rows. CreateTable shows the list FriendsManager returns and passes
 * UpdateTable as the callback; UpdateTable rebuilds the table on success or shows a no-internet
 * popup on failure. Layout is redone at the end of the frame through a coroutine. Init wires the
 * context menu; Dispose clears it and disposes every row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Shared.Socialization;
using Game.UI;


public class CommunitySubTabFriends : MonoBehaviour
{
    public GameObject btnTabFriends;
    public GameObject content;
    public UIScrollView scrollFriends;
    public UITable tableFriends;
    public CommunityContextMenu contextMenu;

    public GameObject btnSmallFBLogIn;
    public GameObject labelNoFriends;

    [HideInInspector]
    public List<CommunityFriendsRow> rows = new List<CommunityFriendsRow>();

    public void Init()
    {
        contextMenu.Init();
        content.SetActive(true);
        
    }

    public void SubscribeBtn()
    {
        if (SocializationManager.isLoggedFB())
        {
            hideBtn(true);
        }
        else
        {
            hideBtn(false);
            // The login handler is attached only when the user is not logged in; UnsubscribeBtn
            // clears it either way.
            UIEventListener.Get(btnSmallFBLogIn).onClick = OnBtnFBLogInClick;
        }

        UIEventListener.Get(btnTabFriends).onClick = OpenTabFriends;
    }

    private void OpenTabFriends(GameObject sender)
    {
        CreateTable();
    }

    public void UnsubscribeBtn()
    {
        UIEventListener.Get(btnSmallFBLogIn).onClick = null;
        UIEventListener.Get(btnTabFriends).onClick = null;
    }

    public void OnFBLogInFinished(bool isFBLogIn)
    {
        hideBtn(isFBLogIn);
    }

    private void hideBtn(bool isFBLogIn)
    {
        btnSmallFBLogIn.SetActive(!isFBLogIn);
    }

    private void OnBtnFBLogInClick(GameObject sender)
    {
        SocializationManager.LoginToFacebook();
    }

    public void CreateTable()
    {
        clearTable();
        setTableFriends(FriendsManager.Instance.GetFriendsList(UpdateTable));
    }

    private void setTableFriends(Dictionary<string, FriendsInfo> friends)
    {
        // Positions follow the dictionary's enumeration order, starting at 1; a null dictionary
        // leaves the table empty and skips the reposition.
        int position = 1;
        if (friends != null)
        { 
            foreach (var item in friends.Values)
            {
                GameObject row = NGUITools.AddChild(tableFriends.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.COMMUNITY_FRIENDS_ROW));
                CommunityFriendsRow rowInfo = row.GetComponent<CommunityFriendsRow>();
                // Each row gets the menu's Open, to show the shared menu at its own button, and
                // Reposition, to relayout after the row removes itself.
                rowInfo.Init(item, position, contextMenu.Open, Reposition);
                rows.Add(rowInfo);
                position++;
            }
            Reposition();
        }

    }

    private void clearTable()
    {
        // Rows removed through the context menu destroy themselves but stay in this list; once
        // destroyed, they compare equal to null in Unity and are only dropped, not disposed again.
        while (rows.Count > 0)
        {
            if (rows[0] != null)
            {
                rows[0].Dispose();
            }
            rows.Remove(rows[0]);
        }
    }



    public void UpdateTable(bool isSucces, Dictionary<string, FriendsInfo> listFriends)
    {
        // Unity's null check makes a callback that arrives after this tab was destroyed do
        // nothing.
        if (this != null)
        {
            setInfoFriends();

            if (isSucces)
            {
                clearTable();
                setTableFriends(listFriends);
            }
            else
            {
                StandardPopUp.ShowNoInternetPopUpInCommunity();
            }
        }

    }

    public void setInfoFriends()
    {
        // This method only hides: with at least one friend in the profile, the no-friends label
        // and the small login button are hidden; with zero friends, both keep their current state.
        if (MyProfileManager.Instance.Profile.Friends.Count > 0)
        {
            labelNoFriends.SetActive(false);
            btnSmallFBLogIn.SetActive(false);
        }
    }

    public void Reposition()
    {
        StartCoroutine(reposition());
    }

    private IEnumerator reposition()
    {
        // Waits until the end of the frame so that rows added this frame are in place before
        // UITable lays them out; the scroll view then returns to its start.
        yield return new WaitForEndOfFrame();
        tableFriends.Reposition();
        scrollFriends.ResetPosition();
    }

    public void Dispose()
    {
        contextMenu.Dispose();
        clearTable();
    }

    private void SetTableTestData()
    {
        int count = 10;
        for (int i = 0; i < count; i++) //for test
        {
            FriendsInfo info = new FriendsInfo();
            if (i == 3)
            {
                info.player = MyProfileManager.Instance.Profile.player;
                info.player.HardwareID = string.Empty;
            }
            else
            {
                info.player = new PlayerInfo();
                info.player.ShortID = i.ToString() + "dfsdf4rmnt";
                info.player.UserName = "Test " + i.ToString();
                info.player.HardwareID = "hwid13jfjffjsdfijs";
            }
            info.cups = count - i;

            GameObject row = NGUITools.AddChild(tableFriends.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.COMMUNITY_FRIENDS_ROW));
            CommunityFriendsRow rowInfo = row.GetComponent<CommunityFriendsRow>();
            rowInfo.Init(info, i + 1 , contextMenu.Open, Reposition);
        }
        Reposition();
    }


}
