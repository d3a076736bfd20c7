/*
 * One-call helpers that push standard OK or Yes/No pop-up controllers onto NavigationController,
 * with constant or localized texts. Most OK handlers pop the pop-up first and then carry out a
 * follow-up action, such as loading the menu scene, returning to MainController or continuing
 * account sync. Two helpers also inspect the top of the stack before deciding what to push or
 * where to return.
 */
using System;
using Assets.Scripts.Shared.Engine.UI;
using Game.UI;
using SmartLocalization;
using UnityEngine;

public static class StandardPopUp
{
    public static void ShowPopUpAboutNotAvailabelPiecies()
    {
        string message = Constants.SPECIAL_EVENT_MSG_OUT_PIECES;
        // Pops the pop-up before loading the menu scene.
        NavigationController.PushViewControllerPopUp(new PopUpOKViewViewController(Constants.SPECIAL_EVENT_TITLE_OUT_PIECES, message, () =>
        {
            NavigationController.PopViewController();
            UIManager.LoadMenuScene();
        }));
    }

    public static void ShowPopUpSync(Assets.Scripts.Shared.Socialization.PlayerInfo newPlayer)
    {
        // Pushed with PushViewController instead of the pop-up variant. The exit handler is empty,
        // so Yes and No are the only handlers that pop this dialog.
        NavigationController.PushViewController(new PopUpYesNoViewController(string.Empty, Constants.MSG_SYNC_ACCOUNT_DIALOG)
        {
            YesButtonText = Constants.ANSWER_CURRENT_SYNC_ACCOUNT_DIALOG,
            NoButtonText = "Facebook",
            IsMustChoose = true,
            onYesClick = () =>
            {
                NavigationController.PopViewController();
                // Yes and No differ only in the flag passed to ChangeProfile: true for Yes, false
                // for the button labelled Facebook.
                SocializationManager.ChangeProfile(newPlayer, true);
            },
            onNoClick = () =>
            {
                NavigationController.PopViewController();
                SocializationManager.ChangeProfile(newPlayer, false);
            },
            onExitClick = () => { }
        });
    }

    public static void ShowNoInternetPopUp()
    {
        // The cast selects the constructor overload that takes an Action, here with no close
        // callback.
        NavigationController.PushViewControllerPopUp(new PopUpOKViewViewController(Constants.NO_INTERNET_CONNECTION_TITLE, Constants.NO_INTERNET_CONNECTION_MSG, (Action)null));
    }

    public static void ShowNoInternetPopUp(Action actionClose)
    {
        NavigationController.PushViewControllerPopUp(new PopUpOKViewViewController(Constants.NO_INTERNET_CONNECTION_TITLE, Constants.NO_INTERNET_CONNECTION_MSG, actionClose));
    }

    public static void ShowNoInternetPopUpInCommunity()
    {
        // A loading overlay on top is removed first, so the next check sees the screen beneath it.
        if (NavigationController.TopViewController is LoadingOverlayViewController)
        {
            NavigationController.PopViewController();
        }
        // Skips pushing when an OK pop-up is already on top, so repeated failures do not stack
        // dialogs. Closing this one unwinds to MainController.
        if (NavigationController.TopViewController.GetType() != typeof(PopUpOKViewViewController))
        {
            ShowNoInternetPopUp(() =>
            {
                NavigationController.PopViewControllerToView(typeof(MainController));
            });
        }
    }

    public static void ShowLoadingOverlay()
    {
        NavigationController.PushViewControllerPopUp(new LoadingOverlayViewController());
    }

    public static void ShowPopUpContinueSync(Action<bool> callbackSync)
    {
        NavigationController.PushViewControllerPopUp(new PopUpOKViewViewController(Constants.TITLE_ERROR_LOGIN_FB_POPUP, Constants.MSG_ERROR_LOGIN_FB_POPUP, () =>
        {
            NavigationController.PopViewController();
            // The completeness check runs only after the pop-up is removed, and reports its result
            // through callbackSync.
            SocializationManager.CheckCompletenessSync(callbackSync);
        }));
    }

    public static void ShowCameraPopup()
    {
        NavigationController.PushViewControllerPopUp(new PopUpOKViewViewController(Constants.PERMISSION_POPUP_TITLE, Constants.CAMERA_PERMISSION_MESSAGE, (Action)null));
    }

    public static void ShowPlayerPopup()
    {
        NavigationController.PushViewControllerPopUp(new PopUpOKViewViewController(Constants.PERMISSION_POPUP_TITLE, Constants.MEDIA_STORAGE_PERMISSION_MESSAGE, (Action)null));
    }

    public static void ShowPopUpSuccesUploadPersonalContent()
    {
        NavigationController.PushViewControllerPopUp(new PopUpOKViewViewController(LanguageManager.Instance.GetTextValue("CongratulationsView.CongratsLabel"), Constants.MESSAGE_SUCCESSFULLY_DOWNLOAD_PERSONAL_CONTENT, () =>
        {
            NavigationController.PopViewController();
        }));
    }

    public static void ShowPopUpFailedUploadPersonalContent()
    {
        NavigationController.PushViewControllerPopUp(new PopUpOKViewViewController(Constants.TITLE_FAILED_UPDATE_PERSONAL_CONTENT, Constants.MSG_FAILED_UPDATE_PERSONAL_CONTENT, () =>
        {
            NavigationController.PopViewController();
        }));
    }

    public static void ShowPopUpNotSetupEmailAccount()
    {
        NavigationController.PushViewControllerPopUp(new PopUpOKViewViewController(Constants.TITLE_WINDOW_NOT_SETUP_EMAIL_ACCOUNT, Constants.MESSAGE_WINDOW_NOT_SETUP_EMAIL_ACCOUNT, () =>
        {
            NavigationController.PopViewController();
        }, Constants.TEXT_BUTTON_CLOSE_POP_UP_IOS, true));
    }

    public static void ShowPopUpSuccesSyncPackages()
    {
        NavigationController.PushViewControllerPopUp(new PopUpOKViewViewController(LanguageManager.Instance.GetTextValue("CongratulationsView.CongratsLabel"), Constants.MESSAGE_SUCCESSFULLY_SYNC_PACKAGES, () =>
        {
            NavigationController.PopViewController();
        }));
    }

    public static void ShowPopUpPhotoAlreadyShared()
    {
        NavigationController.PushViewControllerPopUp(new PopUpOKViewViewController(LanguageManager.Instance.GetTextValue("SharingPhoto_Cant_Share_Title"), LanguageManager.Instance.GetTextValue("SharingPhoto_Cant_Share_Msg"), (Action)null));
    }

    public static void ShowPopUpLoadSharedPicture(int serverIndex)
    {
        PopUpYesNoViewController popUp = new PopUpYesNoViewController(LanguageManager.Instance.GetTextValue("SharingPhoto_Picture_Not_Found_Title"), LanguageManager.Instance.GetTextValue("SharingPhoto_Picture_Not_Found_Msg"));
        popUp.onYesClick += () =>
        {
            // Unwinds to MainController, then confirms it is actually on top before using it.
            NavigationController.PopViewControllerToView(typeof(MainController));
            MainController mainController = NavigationController.TopViewController as MainController;
            if (mainController != null)
            {
                // ServerIndex is stored before BuildPictureSet is called with the social picture
                // set and position 0.
                GameState.ServerIndex = serverIndex;
                mainController.BuildPictureSet(DLC.Content.SocialPictureSet, 0);
            }
        };
        popUp.onNoClick += () =>
        {
            NavigationController.PopViewController();
        };
        popUp.onExitClick += () =>
        {
            NavigationController.PopViewController();
        };
        NavigationController.PushViewControllerPopUp(popUp);
    }

    public static void ShowGameObsoletePopUp()
    {
        PopUpYesNoViewController popUp = new PopUpYesNoViewController(Constants.UpdatePopUpPositiveBtnText, Constants.UpdatePopUpText);
        popUp.onYesClick += () =>
        {
            Application.OpenURL(Constants.RATE_US_URL);
            NavigationController.PopViewController();
        };
        popUp.onNoClick += () =>
        {
            NavigationController.PopViewController();
        };
        // Adds onNoClick's delegate as it stands at this point, so Exit behaves like No. Handlers
        // added to onNoClick later are not carried over.
        popUp.onExitClick += popUp.onNoClick;
        popUp.YesButtonText = Constants.UpdatePopUpPositiveBtnText;
        popUp.NoButtonText = Constants.UpdatePopUpNegativeBtnText;
        NavigationController.PushViewControllerPopUp(popUp);
    }

    public static void ShowStartMessage()
    {
    }

    public static void ShowDownloadPackagePopup(string packageName)
    {
        string title = Constants.DOWNLOAD_PACKAGE_TITLE;
        string message = Constants.getDownloadPackageMessageMessage(packageName);
        NavigationController.PushViewControllerPopUp(new PopUpOKViewViewController(title, message, () =>
        {
            NavigationController.PopViewController();
        }));
    }
}
