/*
 * Friend search box: Search sends the input text to CommunityProfileManager with the search button
 * disabled and a loading animation shown. The callback restores both, then opens the found profile
 * as a popup or shows the invalid-request message. Editing the text hides that message and shows
 * the active border while the text is not empty.
 */
using UnityEngine;
using Game.UI;
using Assets.Scripts.Shared.Socialization;
using Assets.Scripts.Shared.Engine.UI;

public class CommunitySubTabSearchFriends : MonoBehaviour
{
    public UIInput inputSearch;
    public GameObject msgInvalidRequest;
    public GameObject animLoading;
    public UIButton btnSearch;

    private bool _isActiveMsgInvalidRequest = false;
    public GameObject BorderActive;



    public void Init()
    {
        animLoading.SetActive(false);
        setActiveMsgUNvalidRequest(false);
        BorderActive.SetActive(false);
        inputSearch.onChange.Add(new EventDelegate(OnChangeInput));
    }

    public void Search()
    {
        btnSearch.isEnabled = false;
        animLoading.SetActive(true);
        CommunityProfileManager.Instance.GetProfile(inputSearch.value, callbackSearch);
    }

    private void callbackSearch(bool isSuccess, FriendsInfo friend)
    {
        // Unity's null check skips a result that arrives after this object was destroyed.
        if(this != null)
        {
            UnityEngine.Debug.Log("callbackSearch");
            btnSearch.isEnabled = true;
            animLoading.SetActive(false);
            if (isSuccess)
            {
                NavigationController.PushViewControllerPopUp(new CommunityProfileViewController(friend));
            }
            else
            {
                setActiveMsgUNvalidRequest(true);
            }
        }
    }

    private void setActiveMsgUNvalidRequest(bool isActive)
    {
        _isActiveMsgInvalidRequest = isActive;
        msgInvalidRequest.SetActive(isActive);    
    }

    private void OnChangeInput()
    {
        if (_isActiveMsgInvalidRequest)
        {
            setActiveMsgUNvalidRequest(false);
        }
        BorderActive.SetActive(!string.IsNullOrEmpty(inputSearch.value));
    }

    public void Dispose()
    {
        // Clears every onChange delegate on the input, not only the one Init added.
        inputSearch.onChange.Clear();
    }

}
