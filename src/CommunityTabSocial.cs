/*
 * Social tab that owns the friends, messages and search sub-tabs and forwards Init, Dispose,
 * Reposition and button clicks to them, while managing its own small Facebook button. Opening the
 * tab rebuilds the friends and messages tables and lowers the MsgsAlert count by one. Its
 * notification item follows that count in the same way as the messages sub-tab's.
 */
using UnityEngine;
using Assets.Scripts.Shared.Socialization;
using Game.UI;


public class CommunityTabSocial : MonoBehaviour
{
    public GameObject btnSmallFBLogIn;
    public GameObject btnSearch;
    public GameObject btnTabSocial;

    public CommunitySubTabFriends TabFriends;
    public CommunitySubTabMsg TabMessages;
    public CommunitySubTabSearchFriends TabSearchFriends;

    [SerializeField]
    private NotificationItem _notificationItem;

    private System.Type alertType;


    public void Init()
    {
        // The sub-tab objects are activated before their Init because their Reposition starts
        // coroutines, which Unity cannot start on an inactive object.
        gameObject.SetActive(true);
        TabFriends.gameObject.SetActive(true);
        TabMessages.gameObject.SetActive(true);
        TabSearchFriends.gameObject.SetActive(true);

        TabFriends.Init();
        TabMessages.Init();
        TabSearchFriends.Init();

        alertType = typeof(MsgsAlert); 
        _notificationItem.UpdateNotification(ManagerInGameAlert.Instance.GetCountAlert(alertType));
        ManagerInGameAlert.Instance.GetAllert(alertType).OnUpdateCount += _notificationItem.UpdateNotification;
    }

    public void SubscribeBtn()
    {
        // Sets the login button's state and handler again each time buttons are subscribed.
        OnBtnFBConnect();
        UIEventListener.Get(btnSearch).onClick = OnBtnSearchClick;
        UIEventListener.Get(btnTabSocial).onClick = OpenTabSocial;

    }

    public void UnsubscribeBtn()
    {
        UIEventListener.Get(btnSmallFBLogIn).onClick = null;
        UIEventListener.Get(btnSearch).onClick = null;
        UIEventListener.Get(btnTabSocial).onClick = null;
    }

    private void OnBtnFBLogInClick(GameObject sender)
    {
        SocializationManager.LoginToFacebook();
    }

    private void OnBtnSearchClick(GameObject sender)
    {
        TabSearchFriends.Search();
    }


    public void Dispose()
    {
        // Removes the handler Init added before disposing the notification item and each sub-tab.
        ManagerInGameAlert.Instance.DisposeCallbackAlert(alertType, _notificationItem.UpdateNotification);
        _notificationItem.Dispose();
        TabFriends.Dispose();
        TabSearchFriends.Dispose();
        TabMessages.Dispose();
    }

    private void OnBtnFBConnect()
    {
        if (SocializationManager.isLoggedFB())
        {
            hideBtn(true);
        }
        else
        {
            hideBtn(false);
            UIEventListener.Get(btnSmallFBLogIn).onClick = OnBtnFBLogInClick;
        }
    }

    public void OnFBLogInFinished(bool isFBLogIn)
    {
        hideBtn(isFBLogIn);
    }

    private void hideBtn(bool isFBLogIn)
    {
        btnSmallFBLogIn.SetActive(!isFBLogIn);
    }

    private void OpenTabSocial(GameObject sender)
    {
        OpenTabSocial();
    }

    public void OpenTabSocial()
    {
        TabFriends.CreateTable();
        TabMessages.CheckMessage();
        // Lowered by one on every opening, independent of how many messages there are.
        ManagerInGameAlert.Instance.UpdateCountAlert(alertType, -1);
    }

    public void Reposition()
    {
        TabFriends.Reposition();
        TabMessages.Reposition();
    }
}
