/*
 * Messages sub-tab that lists MessagesManager's messages as rows, choosing a prefab by message
 * type, and mirrors the MsgsAlert count on its notification item. Init must run first: it creates
 * the row list that Clear and AddMsg use, and it subscribes the notification item, which Dispose
 * unsubscribes. CheckMessage shows the list returned at once and passes UpdateTable, which
 * rebuilds the table on success or shows a no-internet popup. Rows receive updateMsg, so deleting
 * one refreshes the new-message icon and the layout.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Shared.Socialization;
using Messages;
using Utils;

public class CommunitySubTabMsg : MonoBehaviour
{
    public GameObject btnTabMessages;
    public UITable tableMsg;
    public UIScrollView scrollMsg;
    public GameObject iconNewMsg;
    public GameObject content;
    public GameObject noMessageLabel;

    [SerializeField]
    private NotificationItem _notificationItem;

    private System.Type alertType;

    private List<CommunityBaseMsgRow> listMsgRow; 

    public void Init()
    {
        listMsgRow = new List<CommunityBaseMsgRow>();
        content.SetActive(true);

        alertType = typeof(MsgsAlert);     
        _notificationItem.UpdateNotification(ManagerInGameAlert.Instance.GetCountAlert(alertType));
        ManagerInGameAlert.Instance.GetAllert(alertType).OnUpdateCount += _notificationItem.UpdateNotification;
    }

    public void SubscribeBtn()
    {
        UIEventListener.Get(btnTabMessages).onClick = OpenTabMessages;
    }

    private void OpenTabMessages(GameObject sender)
    {
        CheckMessage();
    }
    
    public void UnsubscribeBtn()
    {
        UIEventListener.Get(btnTabMessages).onClick = null;
    }

    public void CreateTable(List<AbstractMessage> listMSG)
    {
        // Old rows are disposed before the new ones are numbered from 1; listMSG must not be null,
        // because foreach over null throws.
        Clear();
        int position = 1;
        foreach (AbstractMessage msg in listMSG)
        {
            AddMsg(position, msg);
            position++;
        }
        setActiveMsg();
        Reposition();
    }

    public void CheckMessage()
    {
        CreateTable(MessagesManager.Instance.GetMessages(UpdateTable));
    }

    public void UpdateTable(bool isSuccess, List<AbstractMessage> listMSG)
    {
        // Unity's null check makes a callback that arrives after this tab was destroyed do
        // nothing.
        if (this != null)
        {
            setInfoFriends();

            if (isSuccess)
            {
                CreateTable(listMSG);
            }
            else
            {
                StandardPopUp.ShowNoInternetPopUpInCommunity();
            }
        }
    }

    public void setInfoFriends()
    {
        // Hides the no-message label only when the profile holds at least one message; nothing
        // here shows it again.
        if (MyProfileManager.Instance.Profile.Messages.Count > 0)
        {
            noMessageLabel.SetActive(false);
        }
    }

    public void Reposition()
    {
        StartCoroutine(reposition());
    }

    private System.Collections.IEnumerator reposition()
    {
        yield return new WaitForEndOfFrame();
        tableMsg.Reposition();
        scrollMsg.ResetPosition();
    }

    private void setActiveMsg()
    {
        // Example: 0 messages hides the icon, and 1 or more shows it; the count is
        // MessagesManager's total, not the number of rows.
        int countMessages = MessagesManager.Instance.Messages.Count;
        iconNewMsg.gameObject.SetActive(countMessages > 0);
    }

    private void updateMsg()
    {
        setActiveMsg();
        Reposition();
    }

    public void Dispose()
    {
        // Removes the same delegate that Init added, so the alert stops calling a disposed item.
        ManagerInGameAlert.Instance.DisposeCallbackAlert(alertType, _notificationItem.UpdateNotification);
        _notificationItem.Dispose();
        Clear();

    }

    private void Clear()
    {


        while (listMsgRow.Count > 0)
        {
            if(listMsgRow[0] != null)
            {
                listMsgRow[0].Dispose();
            }
            listMsgRow.Remove(listMsgRow[0]);
        }
    }

    private void SetTableTestData()
    {
        int count = 10;
        for (int i = 0; i < count; i++) //for test
        {
            GameObject row = NGUITools.AddChild(tableMsg.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.COMMUNITY_MSG_ROW));
        }
        Reposition();
    }

    private void AddMsg(int position, AbstractMessage item)
    {
        GameObject row;
        // Relies on enum order: every type at or after IMAGE_APPROVED uses the shared-photo info
        // row, and every earlier type uses the plain message row. Both prefabs need a
        // CommunityBaseMsgRow subclass for the GetComponent call below.
        if (item.Type >= TYPE_COMMUNITY_MSG.IMAGE_APPROVED)
        {
            row = NGUITools.AddChild(tableMsg.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.COMMUNITY_MSG_ROW_INFO_SHARED_PHOTO));
        } 
        else
        {
            row = NGUITools.AddChild(tableMsg.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.COMMUNITY_MSG_ROW));
        }

        CommunityBaseMsgRow rowInfo = row.GetComponent<CommunityBaseMsgRow>();
        rowInfo.Init(position, item, updateMsg);
        listMsgRow.Add(rowInfo);
    }


}
