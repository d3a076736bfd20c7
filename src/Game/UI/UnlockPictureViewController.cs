/*
 * Shows a popup for a locked picture, which opens either by waiting on a timer or by buying it
 * now. The constructor fills prices and may start in the Unlocking state. OnViewCreation shows the
 * preview, polling every half second while its texture is missing. OnViewConstructed settles the
 * state, renders it through ChangeState and fades in. Starting an unlock adds an
 * UnlockPictureTimerControl handed unlockPicture, which gives the picture and fades out.
 * DisposeView stops coroutines, drops the texture and destroys the timer component.
 */
using System;
using System.Collections;
using Assets.Scripts.Shared.Engine.UI;
using Utils.Timer;
using UnityEngine;

namespace Game.UI
{
    public class UnlockPictureViewController : ViewControllerBase
    {
        /// <summary>
        /// The price fills both labels. isAlreadyUnlocking resumes an unlock in progress, which
        /// OnViewConstructed picks up.
        /// </summary>
        public UnlockPictureViewController(ICanUnlockingPageItem pageItem, int price, bool isAlreadyUnlocking) : base(typeof(UnlockPictureViewController))
        {
            _pageItem = pageItem;
            _texture = _pageItem.Texture;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.UNLOCK_PICTURES_VIEW));
            _previewView = viewObject.GetComponent<UnlockPictureView>();
            _previewView.labelPrice.text = price.ToString();
            _previewView.labelPriceBuy.text = price.ToString();
            if (isAlreadyUnlocking)
            {
                _unlockingState = UnlockingPictureState.Unlocking;
            }
        }

        public override void HandleBackAction()
        {
            PopView();
        }

        public override void OnViewCreation()
        {
            base.OnViewCreation();
            // PICTURE_LOCK_IS_ENABLE picks exactly one panel: the timer panel when true, the buy
            // panel when false.
            _previewView.unlockBuy.SetActive(!Constants.PICTURE_LOCK_IS_ENABLE);
            _previewView.unlockTimer.SetActive(Constants.PICTURE_LOCK_IS_ENABLE);
            if (_texture.mainTexture == null)
            {
                _previewView.StartCoroutine(waitingTextureCoroutine());
            }
            else
            {
                setTexture();
            }
        }

        private void setTexture()
        {
            _previewView.uiTexture.mainTexture = _texture.mainTexture;
            _previewView.loading.SetActive(false);
            // Also ends the polling coroutine when setTexture is called from inside it.
            _previewView.StopAllCoroutines();
        }
        
        private IEnumerator waitingTextureCoroutine()
        {
            // Rechecks every 0.5 seconds until the texture arrives or DisposeView stops
            // coroutines.
            while (true)
            {
                if (_texture.mainTexture != null)
                {
                    setTexture();
                    yield break;
                }
            
                yield return new WaitForSeconds(.5f);
            }
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();
            UIEventListener.Get(_previewView.overlay).onClick = onOverlayClick;
            UIEventListener.Get(_previewView.btnClose).onClick = onCloseClick;
            UIEventListener.Get(_previewView.btnStartUnlock).onClick = onStartUnlockClick;
            UIEventListener.Get(_previewView.btnOpenNow).onClick = onOpenNowClick;
            // btnBuy is wired only when the lock is off, and it shares the Open Now handler.
            if (!Constants.PICTURE_LOCK_IS_ENABLE)
            {
                UIEventListener.Get(_previewView.btnBuy).onClick = onOpenNowClick;
            }
            // If the picture is already bought, the popup closes before it is shown, but only when
            // it is the top controller.
            tryToPopView();
        }
        
        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            UIEventListener.Get(_previewView.overlay).onClick = null;
            UIEventListener.Get(_previewView.btnClose).onClick = null;
            UIEventListener.Get(_previewView.btnStartUnlock).onClick = null;
            UIEventListener.Get(_previewView.btnOpenNow).onClick = null;
        }
        
        public override void OnViewConstructed()
        {
            // When resuming, onStartUnlockClick fetches the timer again. If it has expired, the
            // popup pops and _timerControl stays null, so the method returns before ChangeState
            // and the fade-in.
            if (_unlockingState == UnlockingPictureState.Unlocking)
            {
                onStartUnlockClick();
                if (_timerControl == null)
                {
                    return;
                }
                // Refreshes the timer label at once instead of waiting for the next update.
                _timerControl.UpdateTimer();
            }
            else if (!TimerManager.UnlockPictureTimerFinder.IsCanUnlockNewPicture)
            {
                _unlockingState = UnlockingPictureState.AnotherUnlocking;
            }
            
            ChangeState();
            _previewView.viewTweenAlpha.PlayForward();
        }
        
        protected override void PopView()
        {
            if (PopViewCalled)
            {
                return;
            }
            
            base.PopView();
            // The controller is popped only after the reverse fade completes.
            _previewView.viewTweenAlpha.SetOnFinished(new EventDelegate(onTweenFinished));
            _previewView.viewTweenAlpha.PlayReverse();
        }

        private void onTweenFinished()
        {
            NavigationController.PopViewController();
        }
        
        public override void DisposeView()
        {
            _previewView.StopAllCoroutines();
            _previewView.viewTweenAlpha.onFinished.Clear();
            _texture = null;
            _previewView.uiTexture.mainTexture = null;
            if (_timerControl != null)
            {
                _timerControl.Dispose();
                // The control is disposed, then destroyed as a component, then nulled so the later
                // null checks skip it.
                UnityEngine.MonoBehaviour.Destroy(_timerControl);
                _timerControl = null;
            }
            base.DisposeView();
        }
        
        private void onOverlayClick(GameObject go)
        {
            PopView();
        }
        
        private void onCloseClick(GameObject go)
        {
            PopView();
        }
        
        private void onStartUnlockClick(GameObject go = null)
        {
            // An already-expired timer is stopped and the popup closed, without reaching
            // unlockPicture.
            var timer = _pageItem.MarkAsUnlocking();
            if (timer.Expired)
            {
                timer.Stop();
                PopView();
                return;
            }
            
            _unlockingState = UnlockingPictureState.Unlocking;
            ChangeState();
            // The control is added to the view's GameObject and handed unlockPicture through Init.
            _timerControl = _previewView.gameObject.AddComponent<UnlockPictureTimerControl>();
            _timerControl.SetTimer(timer);
            _timerControl.SetVisual(_previewView.labelTimer);
            _timerControl.Init(unlockPicture);
        }

        private void onPicturePurchased(string purchaseId)
        {
            // Purchases of any other picture ID are ignored.
            if (purchaseId != _pageItem.Picture.SingleID)
                return;

            unlockPicture();
        }

        private void unlockPicture()
        {
            // Gives the single picture, then lets its picture set check whether all its single
            // pictures are now bought.
            _pageItem.Picture.Give();
            _pageItem.Picture.PictureSet.BuyIfAllSinglePicturesBought();
            if (_timerControl != null)
            {
                // Stops a running timer so it doesn't go on after the picture is given.
                _timerControl.Timer.Stop();
            }
            
            PopView();
        }
        
        private void onOpenNowClick(GameObject go)
        {
            _pageItem.BuyPicture();
            // The popup closes right away only if IsBought already reflects the purchase.
            tryToPopView();
        }

        private void tryToPopView()
        {
            if (_pageItem.IsBought)
            {
                // The top-controller check keeps this from popping some other controller stacked
                // above the popup.
                if (NavigationController.TopViewController.GetType() == typeof(UnlockPictureViewController))
                {
                    NavigationController.PopViewController();
                }
            }
        }
        
        private void ChangeState()
        {
            // CanUnlock shows the start panel, Unlocking shows open-now with the timer, and
            // AnotherUnlocking shows open-now with the in-progress notice. Any other value throws.
            switch (_unlockingState)
            {
                case UnlockingPictureState.CanUnlock:
                    _previewView.openPictureNowHolder.SetActive(false);
                    _previewView.openPictureHolder.SetActive(true);
                    break;
                
                case UnlockingPictureState.Unlocking:
                    _previewView.openPictureNowHolder.SetActive(true);
                    _previewView.timerHolder.SetActive(true);
                    _previewView.openPictureHolder.SetActive(false);
                    break;
                
                case UnlockingPictureState.AnotherUnlocking:
                    _previewView.openPictureNowHolder.SetActive(true);
                    _previewView.anotherInProgress.SetActive(true);
                    break;
                    
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        private UITexture _texture;
        private ICanUnlockingPageItem _pageItem;
        private UnlockingPictureState _unlockingState;
        private UnlockPictureTimerControl _timerControl;
        private UnlockPictureView _previewView;
    }
}
