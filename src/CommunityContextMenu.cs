/*
 * Popup menu for one friend, placed at the button that opened it. Init wires its three buttons and
 * hides it, Open stores the friend and shows the menu, and each button hides it again: one opens
 * that friend's profile, one asks FriendsManager to remove the friend, and the overlay just
 * dismisses.
 */
using UnityEngine;
using Game.UI;
using Assets.Scripts.Shared.Socialization;
using Assets.Scripts.Shared.Engine.UI;


public class CommunityContextMenu : MonoBehaviour
{
    public GameObject btnProfile;
    public GameObject btnRemove;
    public GameObject btnOverlay;
    public GameObject menu;

    protected FriendsInfo _info;

    public void Init()
    {
        CloseContextMenu();

        UIEventListener.Get(btnProfile).onClick = OnBtnProfileClick;
        UIEventListener.Get(btnRemove).onClick = OnBtnRemoveClick;
        UIEventListener.Get(btnOverlay).onClick = OnBtnOverlayClick;
    }

    /// <summary>
    /// Init must already have run, because Open does not wire any buttons; _info keeps the last
    /// friend until the next Open.
    /// </summary>
    public virtual void Open(FriendsInfo info, Transform positionSender)
    {
        gameObject.SetActive(true);

        _info = info;
        menu.transform.position = positionSender.position;
    }

    public void Dispose()
    {
        UIEventListener.Get(btnProfile).onClick = null;
        UIEventListener.Get(btnRemove).onClick = null;
        UIEventListener.Get(btnOverlay).onClick = null;
    }
 
    private void OnBtnProfileClick(GameObject sender)
    {
        CloseContextMenu();
        NavigationController.PushViewController(new CommunityProfileViewController(_info));
    }

    protected virtual void OnBtnRemoveClick(GameObject sender)
    {
        CloseContextMenu();
        FriendsManager.Instance.RemoveFriend(_info.player.HardwareID);
    }

    private void OnBtnOverlayClick(GameObject sender)
    {
        // A row sets OnRemovedFriend just before opening this menu, so dismissing through the
        // overlay clears it and no row reacts to a later removal result.
        FriendsManager.Instance.OnRemovedFriend = null;
        CloseContextMenu();
    }

    public void CloseContextMenu()
    {
        gameObject.SetActive(false);
    }
}
