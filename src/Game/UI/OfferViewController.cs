/*
 * Shows an offer popup for one picture set. The controller adds the offer prefab, sets the title,
 * and loads the set's cover from disk or downloads it first. After the fade-in, an envelope
 * rotation tween repeats until OfferView reports the cover as loaded, and then the envelope
 * animation clip plays. Closing reverses the fade. When that fade ends, the controller pops itself
 * and, if the store button was pressed, opens the package preview for the same set.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using DLC.Downloader;
using UnityEngine;

namespace Game.UI
{
    public class OfferView : ViewBase, IHaveTexture
    {
        public UILabel OfferTitleLabel;
        public Animation Animator;
        public UITexture imagePackage;
        public GameObject btnGoStore;
        public GameObject btnOverlay;
        public TweenRotation EnvelopeTweenRotation;
        public TweenAlpha viewTweenAlpha;
        private bool _textureLoaded;

        /// <summary>
        /// Ignores its argument and only marks the cover as loaded. The download callback also
        /// calls it with null when no file appeared, which ends the envelope loop.
        /// </summary>
        public void LocalTextureLoaded(List<UITexture> victims)
        {
            _textureLoaded = true;
        }

        public bool IsTextureLoaded
        {
            get { return _textureLoaded; }
        }

        public bool IsVisible
        {
            get { return true; }
        }

        public void Dispose()
        {
            // Only a texture with an empty name is destroyed. A named one is just unlinked from
            // the widget.
            if (string.IsNullOrEmpty(imagePackage.mainTexture.name))
            {
                Destroy(imagePackage.mainTexture);
            }
            imagePackage.mainTexture = null;
            imagePackage = null;
        }
    }

    public class OfferViewController : ViewControllerBase
    {
        private OfferView _offerView;
        private PictureSet _set;
        private DownloaderTask _currentTask;
        private bool isGoStore;

        public OfferViewController(PictureSet set) : base(typeof(OfferViewController))
        {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.OFFER_VIEW));
            _offerView = viewObject.GetComponent<OfferView>();
            _set = set;
        }

        public override void HandleBackAction()
        {
            PopView();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();
            UIEventListener.Get(_offerView.btnGoStore).onClick = OnBtnGoToStoreClick;
            UIEventListener.Get(_offerView.btnOverlay).onClick = OnClose;
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            UIEventListener.Get(_offerView.btnGoStore).onClick = null;
            UIEventListener.Get(_offerView.btnOverlay).onClick = null;
        }

        public override void OnViewConstructed()
        {
            base.OnViewConstructed();
            SetParametrs();
        }

        public override void ShowView()
        {
            base.ShowView();
            _offerView.viewTweenAlpha.SetOnFinished(OnViewShown);
            _offerView.viewTweenAlpha.PlayForward();
        }

        protected override void PopView()
        {
            // Once PopViewCalled is set, further back actions return here and do not replay the
            // fade-out.
            if (PopViewCalled)
            {
                return;
            }
            base.PopView();
            _offerView.viewTweenAlpha.SetOnFinished(onTweenFinished);
            _offerView.viewTweenAlpha.PlayReverse();
        }

        private void OnViewShown()
        {
            // Each time the rotation finishes, the loop restarts it from factor zero until the
            // cover is loaded. The check only runs at the end of a pass, so the clip starts at
            // most one rotation after loading.
            _offerView.EnvelopeTweenRotation.SetOnFinished(() =>
            {
                if (!_offerView.IsTextureLoaded)
                {
                    _offerView.EnvelopeTweenRotation.tweenFactor = 0;
                    _offerView.EnvelopeTweenRotation.PlayForward();
                }
                else
                {
                    _offerView.Animator.Play("EnvelopeAnimation");
                }
            });
            _offerView.EnvelopeTweenRotation.PlayForward();
        }

        private void onTweenFinished()
        {
            // The offer is popped before the preview is pushed. The preview opens only when the
            // store button led here, through isGoStore.
            NavigationController.PopViewController();
            if (isGoStore)
            {
                NavigationController.PushViewControllerPopUp(new PreviewPackageViewController(_set, false, 0));
            }
        }

        public override void DisposeView()
        {
            // If a cover download was started, its task gets DestroyEvent before the view is torn
            // down.
            if (_currentTask != null)
            {
                _currentTask.DestroyEvent();
            }
            _offerView.viewTweenAlpha.onFinished.Clear();
            _offerView.Dispose();
            base.DisposeView();
        }

        private void OnBtnGoToStoreClick(GameObject sender)
        {
            isGoStore = true;
            HandleBackAction();
        }

        private void OnClose(GameObject sender)
        {
            // Taps on the overlay are ignored while the envelope clip plays or the rotation tween
            // component is still enabled.
            if (!_offerView.Animator.isPlaying && !_offerView.EnvelopeTweenRotation.isActiveAndEnabled)
            {
                HandleBackAction();
            }
        }

        private void SetParametrs()
        {
            string textValue = SmartLocalization.LanguageManager.Instance.GetTextValue("Images_Key");
            string amountImages = string.Format("{0} {1}", _set.Size.ToString(), textValue);

            _offerView.OfferTitleLabel.text = string.Format(Constants.OFFER_TITLE, _set.TranslatedName);

            // A cover already on disk is loaded at once. Otherwise it is downloaded from
            // ExternalCoverPath to CoverPath, and OnDownload continues from there.
            if (File.Exists(_set.CoverPath))
            {
                download();
            }
            else
            {
                _currentTask = MonoDownloader.Instance.StartDownload(_set.ExternalCoverPath, _set.CoverPath, OnDownload);
            }
        }

        private void OnDownload(DownloaderTask task)
        {
            // If the download left no file, the view is still marked as loaded, so the envelope
            // stops looping and the clip plays without a cover.
            if (!File.Exists(_set.CoverPath))
            {
                _offerView.LocalTextureLoaded(null);
                return;
            }
            download();
        }

        private void download()
        {
            LocalTextureLoader.RequestTexture(_offerView, _set.CoverPath, _offerView.imagePackage);
        }
    }
}
