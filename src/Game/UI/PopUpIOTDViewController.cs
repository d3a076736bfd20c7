/*
 * Prompt asking whether to go to the daily puzzles; it reports the answer as a bool to the close
 * callback after the fade-out. Yes yields true and also records that the prompt was accepted. The
 * overlay and the back action yield false. The constructor stamps the current time as the last
 * showing date, so creating the controller counts as showing it.
 */
using System;
using SmartLocalization;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace Game.UI
{
	public class PopUpIOTDViewController : ViewControllerBase
	{
        private PopUpIOTDView   popUpView;

        private Action<bool> _onCloseCallback ;

        private bool calledValue;

		public PopUpIOTDViewController(Action<bool> onCloseCallback) : base(typeof(PopUpYesNoViewController))
		{
			viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.POP_UP_GOTO_IOTD));
			popUpView = viewObject.GetComponent<PopUpIOTDView>();
            _onCloseCallback = onCloseCallback;

            // DateTime.ToString() uses the current culture's default format, so the stored text
            // follows that culture.
            SettingsManager.SetString(SettingsManager.PopUpGoToDailyPuzzlesLastShowingDate, DateTime.Now.ToString());
        }

        public override void HandleBackAction()
        {
			// The answer is set before PopView because onTweenFinished reads calledValue only when
			// the fade ends.
			calledValue = false;
            PopView();
        }

		public override void PrepareViewBeforeShow()
        {
			base.PrepareViewBeforeShow();
			
			UIEventListener.Get(popUpView.btnYes).onClick = OnYesClick;
			UIEventListener.Get(popUpView.overlay).onClick 	 = OnOverlayClick;
         }

		public override void PrepareViewBeforeHide()
		{
			base.PrepareViewBeforeHide();
			
			UIEventListener.Get(popUpView.btnYes).onClick = null;
			UIEventListener.Get(popUpView.overlay).onClick 	 = null;
        }

        public override void OnViewConstructed()
        {
            popUpView.viewTweenAlpha.PlayForward();
        }

        protected override void PopView()
        {
			if (PopViewCalled)
				return;

            base.PopView();

            popUpView.viewTweenAlpha.SetOnFinished(new EventDelegate(onTweenFinished));
            popUpView.viewTweenAlpha.PlayReverse();	
        }

        private void onTweenFinished()
        {
            callCloseCallback(calledValue);
        }

		public override void DisposeView()
		{
            popUpView.viewTweenAlpha.onFinished.Clear();
            // Clearing the finish list before dropping the callback stops the tween from reporting
            // after disposal.
            _onCloseCallback = null;
			base.DisposeView();
		}

		private void OnYesClick(GameObject go)
		{
			SettingsManager.SetBoolean(SettingsManager.PopUpGoToDailyPuzzlesWasShowed, true);

			calledValue = true;
			
			PopView();
		}
		
		private void OnOverlayClick(GameObject go)
		{
			calledValue = false;
			
			PopView();
		}

        private void callCloseCallback(bool isNeewGoToDailyPuzzles)
        {
            _onCloseCallback.CallActionIfNotNull(isNeewGoToDailyPuzzles);
        }
	}
}
