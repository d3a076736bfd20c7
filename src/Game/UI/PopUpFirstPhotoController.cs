/*
 * Fade-in popup offering gallery, camera or dismissal. Each choice only records which
 * caller-supplied action to run and starts the fade-out. The recorded action is invoked when the
 * reverse tween finishes, so the caller acts after the popup has faded. Click handlers are
 * attached before show and detached before hide, and DisposeView drops the finish handler and all
 * callbacks.
 */
using SmartLocalization;
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;

namespace Game.UI
{
	public class PopUpFirstPhotoController : ViewControllerBase
	{
		private PopUpFirstPhotoView popUpView;

        public System.Action onGalleryClick;
        public System.Action onCameraClick;
        public System.Action onExitClick;

        private System.Action selectedAction;

		public PopUpFirstPhotoController() : base(typeof(PopUpFirstPhotoController))
		{
			viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.POP_UP_FIRST_PHOTO_VIEW));
			popUpView = viewObject.GetComponent<PopUpFirstPhotoView>();
		}
		
		public override void HandleBackAction() 
		{
			base.HandleBackAction();
            // Back is routed through CallExit rather than a stored delegate, so the exit callback
            // is looked up only when the fade ends.
            selectedAction = CallExit;
            PopView();
		}
		
		public override void PrepareViewBeforeShow() 
		{
			base.PrepareViewBeforeShow();
            UIEventListener.Get(popUpView.btnGallery).onClick = OnGalleryClick;
            UIEventListener.Get(popUpView.btnCamera).onClick = OnCameraClick;
            UIEventListener.Get(popUpView.overlay).onClick = OnOverlayClick;
		}
		
		public override void PrepareViewBeforeHide()
		{
			base.PrepareViewBeforeHide();
            UIEventListener.Get(popUpView.btnGallery).onClick = null;
            UIEventListener.Get(popUpView.btnCamera).onClick = null;
            UIEventListener.Get(popUpView.overlay).onClick = null;
		}

        public override void OnViewConstructed()
        {
            base.OnViewConstructed();
            popUpView.viewTweenAlpha.PlayForward();
        }

        protected override void PopView()
        {
            // Once PopViewCalled is set, the fade is not restarted. A click arriving meanwhile has
            // still replaced selectedAction, and the finish handler reads whatever value is
            // current.
            if (PopViewCalled)
                return;

            base.PopView();

            // SetOnFinished replaces the tween's finish list, so only this handler runs at the end
            // of the reverse play.
            popUpView.viewTweenAlpha.SetOnFinished(new EventDelegate(onTweenFinished));
            popUpView.viewTweenAlpha.PlayReverse();
        }

        private void onTweenFinished()
        {
            selectedAction.CallActionIfNotNull();
        }

        public override void DisposeView()
        {
            popUpView.viewTweenAlpha.onFinished.Clear();
            selectedAction = null;
            onGalleryClick = null;
            onCameraClick = null;
            onExitClick = null;
            base.DisposeView();
        }

        private void OnGalleryClick(GameObject go)
        {
            selectedAction = onGalleryClick;
            PopView();
        }

        private void OnCameraClick(GameObject go)
        {
            selectedAction = onCameraClick;
            PopView();
        }

        private void OnOverlayClick(GameObject go)
        {
            selectedAction = onExitClick;
            PopView();
        }

        private void CallExit()
        {
            (onExitClick ?? onCameraClick).CallActionIfNotNull();
        }
	}
}
