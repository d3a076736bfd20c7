/*
 * General message popup with an OK button. OK and back always fade out, then run the callback, or
 * remove the popup when no callback was given. The longer constructor marks a special popup whose
 * button can carry custom text. Its close and overlay skip both the fade and the callback and
 * remove it at once. Setting allowClosePopUp to false makes every such removal a no-op.
 */
using System;
using SmartLocalization;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace Game.UI
{
	public class PopUpOKViewViewController : ViewControllerBase
	{
        private PopUpOKView   popUpView;
        private Action onOkCallback;
		private bool isSpecialPopupActive = false;
        private bool allowClosePopUp = true;

        /// <summary>
        /// The shorter constructor runs first and sets the default label, which UpdateDoneBtnText
        /// then replaces when DoneBtnName is not empty.
        /// </summary>
        public PopUpOKViewViewController(string titleMsg, string msg, Action OnOkCallback, string DoneBtnName, bool allowClosePopUp = true) : this(titleMsg, msg, OnOkCallback)
		{
            isSpecialPopupActive = true;
            this.allowClosePopUp = allowClosePopUp;
		    UpdateDoneBtnText(DoneBtnName);
		}
		
		public PopUpOKViewViewController(string titleMsg, string msg, Action OnOkCallback = null) : base(typeof(PopUpOKViewViewController))
		{
			viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.POP_UP_OK_VIEW));
			popUpView = viewObject.GetComponent<PopUpOKView>();
			popUpView.labelMsg.text = msg;
			popUpView.labelTitleMsg.text = titleMsg;
            UpdateDoneBtnText(string.Empty);
            onOkCallback = OnOkCallback;
		}

        private void UpdateDoneBtnText(string DoneBtnName = "")
        {
            // An empty or null name falls back to the localized Ok_Key text.
            popUpView.btnOkLabel.text = string.IsNullOrEmpty(DoneBtnName) ? LanguageManager.Instance.GetTextValue("Ok_Key") : DoneBtnName;
        }

        public override void PrepareViewBeforeShow() 
		{
			base.PrepareViewBeforeShow();
			
			UIEventListener.Get(popUpView.btnOk).onClick 			= OnOkClick;
			UIEventListener.Get(popUpView.btnOverlay).onClick 	 	= OnOverlayClick;
			UIEventListener.Get(popUpView.btnClose).onClick 		= OnCloseClick;
		}

        public override void OnViewConstructed()
        {
            popUpView.viewTweenAlpha.PlayForward();
        }


		public override void PrepareViewBeforeHide()
		{
			base.PrepareViewBeforeHide();
			
			UIEventListener.Get(popUpView.btnOk).onClick 			= null;
			UIEventListener.Get(popUpView.btnOverlay).onClick 		= null;
			UIEventListener.Get(popUpView.btnClose).onClick 		= null;
		}
		
		public override void HandleBackAction() 
		{
			base.HandleBackAction();
			PopView();
		}
		 
		protected override void PopView()
		{
			if (PopViewCalled)
				return;
			
			base.PopView();
			
            popUpView.viewTweenAlpha.SetOnFinished(new EventDelegate(onTweenFinished));
			popUpView.viewTweenAlpha.PlayReverse ();	
		}

        private void onTweenFinished()
        {
            // When a callback is present, the popup does not pop itself here; removal is left to
            // that callback.
            if(onOkCallback != null)
                onOkCallback();
            else
                DeleteViewFromScene();
        }

		public override void DisposeView()
		{
            popUpView.viewTweenAlpha.onFinished.Clear();
			onOkCallback = null;
			base.DisposeView();
		}

		private void OnOkClick(GameObject go)
		{
			PopView();
		}

		private void OnCloseClick(GameObject go)
		{
			CloseBtnEvent();
		}
		
		private void OnOverlayClick(GameObject go)
		{
			CloseBtnEvent();
		}
		
		private void CloseBtnEvent()
		{
			// A special popup closes without the fade and without calling onOkCallback; a regular
			// one fades out and then runs the same path as OK.
			if(isSpecialPopupActive)
			{
				DeleteViewFromScene();
			}
			else
			{
				PopView();
			}
		}
		
		private void DeleteViewFromScene()
		{
			// With allowClosePopUp false the popup stays on screen; for example, a special popup
			// built with false ignores close and overlay taps.
			if(allowClosePopUp)
			{
				MarkViewAsQuickPopped();
				NavigationController.PopViewController();
			}
		}
	}
}
