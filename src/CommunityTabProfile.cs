/*
 * Profile tab that switches between a register form and a My Account view, keeping only one open
 * at a time. For a saved player, Init fills an empty InternalAvatar with "0", initializes both
 * views, and opens My Account when the account is complete or Facebook is logged in; otherwise it
 * opens the form. Facebook login first checks the internet behind a loading overlay. When login
 * finishes, OnFBLogInFinished moves from the form to My Account and hides the login and edit
 * buttons.
 */
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Socialization;
using Game.UI;
using Utils;

public class CommunityTabProfile : MonoBehaviour
{
    public GameObject btnProfile;

    [Header("Register Form")]

    public CommunityRegisterForm RegisterForm;
    public GameObject btnBigFBLogIn;
    public GameObject btnSave;

    [Header("My Account")]

    public CommunityMyAccount MyAccount;
    public GameObject btnSmallFBLogIn;
    public GameObject btnEdit;

    public void Init()
    {
        gameObject.SetActive(true);
        CheckInternalAvatar();

        RegisterForm.Init();
        MyAccount.Init();

        if (RegisterForm.isAccountFull || SocializationManager.isLoggedFB())
        {
            OpenMyAccount();
        }
        else
        {
            OpenRegisterForm();
        }
    }

    public void SubscribeBtn()
    {
        MyAccount.SubscribeListener();
        UIEventListener.Get(btnProfile).onClick = OnTabProfileClick;

        // When the user is already logged in, Save, Edit and both login buttons get no handler;
        // UnsubscribeBtn clears all of them either way.
        if (SocializationManager.isLoggedFB())
        {
            hideBtn(true);
        }
        else
        {
            hideBtn(false);
            UIEventListener.Get(btnBigFBLogIn).onClick = OnBtnFBLogInClick;
            UIEventListener.Get(btnSmallFBLogIn).onClick = OnBtnFBLogInClick;                
            UIEventListener.Get(btnSave).onClick = OnBtnSaveClick;
            UIEventListener.Get(btnEdit).onClick = OnBtnEditClick;
        }
    }

    public void UnsubscribeBtn()
    {
        MyAccount.UnsubscribeListener();
        UIEventListener.Get(btnProfile).onClick = null;
        UIEventListener.Get(btnSave).onClick = null;
        UIEventListener.Get(btnBigFBLogIn).onClick = null;
        UIEventListener.Get(btnSmallFBLogIn).onClick = null;
        UIEventListener.Get(btnEdit).onClick = null;

    }

    private void OnBtnSaveClick(GameObject sender)
    {
        // Stays on the form when SaveAccountInfo returns false.
        if (RegisterForm.SaveAccountInfo())
        {
            OpenMyAccount();
        }
    }

    private void OnBtnFBLogInClick(GameObject sender)
    {
        NavigationController.PushViewControllerPopUp(new LoadingOverlayViewController());

        InternetStatus.IsInternetAvailableAsync((isAvailable) =>
        {
            // The overlay is popped before the result is acted on, so the login flow or the popup
            // appears without it.
            NavigationController.PopViewController();

            if (isAvailable == true)
            {
                SocializationManager.LoginToFacebook();
            }
            else
            {
                StandardPopUp.ShowNoInternetPopUpInCommunity();
            }
        });      
    }

    private void OnBtnEditClick(GameObject sender)
    {
        OpenRegisterForm();
    }

    public void Dispose()
    {
        RegisterForm.Dispose();
        MyAccount.Dispose();
    }

    public void OpenRegisterForm()
    {
        // Closes the other view first so that only one of the two is open.
        MyAccount.Close();
        RegisterForm.Open();
    }

    public void OpenMyAccount()
    {
        RegisterForm.Close();
        MyAccount.Open();
    }

    private void CheckInternalAvatar()
    {
        if (PlayerInfo.IsPlayerSaveExist == true)
        {
            PlayerInfo info = MyProfileManager.Instance.Profile.player;
            if (string.IsNullOrEmpty(info.InternalAvatar))
            {
                info.InternalAvatar = "0";
                info.SavePlayerInfo();
            }
        }
    }

    public void OnFBLogInFinished(bool isFBLogIn)
    {
        UnityEngine.Debug.Log("FBLogInFinished " + isFBLogIn);
        // Switches only if the form is the active view; otherwise My Account stays as it is.
        if (isFBLogIn == true && RegisterForm.gameObject.activeSelf == true)
        {
            OpenMyAccount();
        }

        hideBtn(isFBLogIn);
    }

    private void hideBtn(bool isFBLogIn)
    {
        btnBigFBLogIn.SetActive(!isFBLogIn);
        btnSmallFBLogIn.SetActive(!isFBLogIn);
        btnEdit.SetActive(!isFBLogIn);
    }

    public void Reposition()
    {
        RegisterForm.Reposition(true);
        MyAccount.Reposition();
    }

    private void OnTabProfileClick(GameObject sender)
    {
        // Clicking the tab refreshes the shared-photo section of My Account.
        MyAccount.UpdateSectionSharedPhoto();
    }
}
