/*
 * Nickname prompt that saves a non-empty entry to settings and closes, or just closes on cancel,
 * close, overlay or back. Closing always runs a fade-out followed by popping itself from
 * navigation. ShowPopUp opens it only when NeedShowPopUp holds, which needs a static request flag,
 * an empty current nickname and a persisted show count under five. Constructing the controller
 * both increments that count and clears the flag.
 */
using SmartLocalization;
using System;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;
using Game.UI;

namespace Game.UI
{
	public class PopUpNickNameViewController : ViewControllerBase
	{
		private PopUpNickNameView popUpNickNameView;

        private string oldUserName = string.Empty;
		
		public PopUpNickNameViewController() : base(typeof(PopUpNickNameViewController))
		{
			viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.POP_UP_NICKNAME));
			popUpNickNameView = viewObject.GetComponent<PopUpNickNameView>();

			// The show count is bumped on construction, not on display, so each controller built
			// counts toward the limit of five.
			int count = SettingsManager.GetInt("nickname_view_count_shows", 0);

			SettingsManager.SetInt("nickname_view_count_shows", ++count);

		    // Clearing the static flag means ShowPopUp will not open it again until NeedShowPopUp
		    // is set to true once more.
		    _showPopUp = false; // avoid opening popup the more than once
		}

		private static bool _showPopUp = false;
		public static  bool NeedShowPopUp
		{
			get
			{
				// All three conditions must hold. For example, with the flag set and no nickname,
				// a stored count of 4 allows one more showing; the constructor then writes 5 and
				// the check fails.
				return string.IsNullOrEmpty(Constants.USER_NICKNAME) &&   _showPopUp &&
					SettingsManager.GetInt("nickname_view_count_shows", 0) < 5 ;
			}
			set
			{
				_showPopUp = value;
			}
		}
		
		private void UpdateVisibility()
		{
			// The Android window is always the visible one, and the iOS window is hidden
			// regardless of platform.
			popUpNickNameView.WindowAndroid.SetActive(true);
			popUpNickNameView.WindowIos.SetActive(false);
		}
		
		public override void HandleBackAction() 
		{
			base.HandleBackAction();
			PopView();
		}
		
		public override void PrepareViewBeforeShow() 
		{
			base.PrepareViewBeforeShow();
			
			UpdateVisibility();

			UIEventListener.Get(popUpNickNameView.btnDone).onClick			= OnSaveBtnClicked;
			UIEventListener.Get(popUpNickNameView.btnSave).onClick			= OnSaveBtnClicked;
			UIEventListener.Get(popUpNickNameView.btnOverlay).onClick		= OnCloseBtnClicked;
            UIEventListener.Get(popUpNickNameView.btnClose).onClick = OnCloseBtnClicked;
            UIEventListener.Get(popUpNickNameView.btnCancel).onClick = OnCloseBtnClicked;

			// The OnUpdate subscription is removed again in PrepareViewBeforeHide, so repeated
			// show and hide cycles do not stack handlers.
			popUpNickNameView.OnUpdate += UpdateImagePenVisibility;
		}
		
		public override void PrepareViewBeforeHide()
		{
			base.PrepareViewBeforeHide();
			
			UIEventListener.Get(popUpNickNameView.btnDone).onClick			= null;
            UIEventListener.Get(popUpNickNameView.btnSave).onClick = null;
		    UIEventListener.Get(popUpNickNameView.btnOverlay).onClick = null;
            UIEventListener.Get(popUpNickNameView.btnClose).onClick = null;
            UIEventListener.Get(popUpNickNameView.btnCancel).onClick = null;

            popUpNickNameView.OnUpdate -= UpdateImagePenVisibility;
        }

        public override void OnViewConstructed()
        {
            popUpNickNameView.GetComponentInChildren<TweenAlpha>().PlayForward();
        }

	    protected override void PopView()
	    {
			if (PopViewCalled)
				return;

	        base.PopView();

	        popUpNickNameView.viewTweenAlpha.SetOnFinished(new EventDelegate(onTweenFinished));
	        popUpNickNameView.viewTweenAlpha.PlayReverse();	
	    }

        private void onTweenFinished()
        {
            NavigationController.PopViewController();
        }

		public override void DisposeView()
		{
		    popUpNickNameView.viewTweenAlpha.onFinished.Clear();
			base.DisposeView();
		}
		
		private void OnSaveBtnClicked(GameObject go)
		{
			SaveUserNickName();
		}
		
		private void OnCloseBtnClicked(GameObject go)
		{
			PopView();
		}
		
		private void SaveUserNickName()
		{
			string userName = popUpNickNameView.inputField.value;
			
			// An empty input is ignored: nothing is saved and the popup stays open.
			if(!String.IsNullOrEmpty(userName))
			{
				SettingsManager.SetString("user_nickname", userName);
				PopView();
			}
		}
		
		
		private void UpdateImagePenVisibility()
		{
			string userName = popUpNickNameView.inputField.value;
			
			if (!userName.Equals(oldUserName))
			{
                oldUserName = userName;
			}
		}

	    public static void ShowPopUp()
	    {
            if (NeedShowPopUp) NavigationController.PushViewControllerPopUp(new PopUpNickNameViewController());
	    }
	}
}
