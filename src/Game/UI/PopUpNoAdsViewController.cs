/*
 * Offer popup for removing ads, taking a buy action and a close action from the caller. Buy,
 * close, overlay and back each store the matching action and start the fade-out. When the reverse
 * tween ends, the stored action runs; if none was stored, the controller pops itself from
 * navigation instead. DisposeView drops the finish handler and both actions.
 */
using System;
using SmartLocalization;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace Game.UI {
    public class PopUpNoAdsViewController: ViewControllerBase {
        private System.Action onBuyClick;
        private System.Action onCloseClick;

        private System.Action selectedAction;

        private PopUpNoAdsView popUpNoAdsView;

        public PopUpNoAdsViewController(System.Action OnBuyClick, System.Action OnCloseClick) : base(typeof(PopUpNoAdsViewController)) {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.POP_UP_NO_ADS));
            popUpNoAdsView = viewObject.GetComponent<PopUpNoAdsView>();
            onBuyClick = OnBuyClick;
            onCloseClick = OnCloseClick;
        }

        public override void HandleBackAction() {
            base.HandleBackAction();
            selectedAction = onCloseClick;
            PopView();
        }

        public override void PrepareViewBeforeShow() {
            base.PrepareViewBeforeShow();

            UIEventListener.Get(popUpNoAdsView.btnBuy).onClick = OnYesClick;
            UIEventListener.Get(popUpNoAdsView.overlay).onClick = OnOverlayClick;
            UIEventListener.Get(popUpNoAdsView.btnClose).onClick = OnCloseClick;
            // The cost label takes the localized Fullscreen_banner text each time the view is
            // prepared for showing.
            popUpNoAdsView.CostLabel.text = LanguageManager.Instance.GetTextValue("Fullscreen_banner");
        }

        public override void PrepareViewBeforeHide() {
            base.PrepareViewBeforeHide();

            UIEventListener.Get(popUpNoAdsView.btnBuy).onClick = null;
            UIEventListener.Get(popUpNoAdsView.overlay).onClick = null;
            UIEventListener.Get(popUpNoAdsView.btnClose).onClick = null;
        }

        public override void OnViewConstructed() {
            popUpNoAdsView.viewTweenAlpha.PlayForward();
        }

        protected override void PopView() {
            // After PopViewCalled is set, further presses only overwrite selectedAction; the fade
            // is not replayed and the finish handler uses the latest value.
            if (PopViewCalled)
                return;

            base.PopView();

            popUpNoAdsView.viewTweenAlpha.SetOnFinished(new EventDelegate(onTweenFinished));
            popUpNoAdsView.viewTweenAlpha.PlayReverse();
        }

        private void onTweenFinished() {
            // If the caller passed null for the chosen action, selectedAction is null and the
            // controller pops itself instead; for example, a null buy action followed by Buy ends
            // this way.
            if (selectedAction != null) {
                CallAction(selectedAction);
                return;
            }

            NavigationController.PopViewController();

        }

        public override void DisposeView() {
            // Clearing the finish list first stops a late tween end from running an action after
            // disposal.
            popUpNoAdsView.viewTweenAlpha.onFinished.Clear();
            selectedAction = null;
            onBuyClick = null;
            onCloseClick = null;
            base.DisposeView();
        }

        private void OnYesClick(GameObject go) {
            buyItem();
        }

        private void OnOverlayClick(GameObject go) {
            selectedAction = onCloseClick;
            PopView();
        }

        private void OnCloseClick(GameObject go) {
            selectedAction = onCloseClick;
            PopView();
        }

        private void buyItem() {
            selectedAction = onBuyClick;
            PopView();
        }

        private void CallAction(System.Action action) {
            if (action != null) action();
        }
    }
}
