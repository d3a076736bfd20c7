/*
 * Construction adds the zoom prefab under the UI root; once built, the view fades in, a loading
 * overlay goes up and the texture loads from disk, downloaded first when missing.
 */
using System.IO;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using DLC.Downloader;
using UnityEngine;

namespace Game.UI
{
	// Shows a picture in full size over the preview; the loading overlay stays until its texture is loaded.
	public class ZoomViewController : ViewControllerBase
	{
		private Picture _picture;
		private ZoomView _zoomView;

		public ZoomViewController(Picture picture) : base(typeof(ZoomViewController))
		{
			_picture = picture;
			viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.ZOOM_VIEW));
			_zoomView = viewObject.GetComponent<ZoomView>();
		}

		public override void HandleBackAction()
		{
			PopView();
		}

		public override void PrepareViewBeforeShow()
		{
			base.PrepareViewBeforeShow();
			// Assignment replaces any handler already on the two buttons rather than adding one.
			UIEventListener.Get(_zoomView.btnOverlay).onClick = onCloseClick;
			UIEventListener.Get(_zoomView.btnClose).onClick = onCloseClick;
		}

		public override void PrepareViewBeforeHide()
		{
			base.PrepareViewBeforeHide();
			UIEventListener.Get(_zoomView.btnOverlay).onClick = null;
			UIEventListener.Get(_zoomView.btnClose).onClick = null;
		}

		public override void OnViewConstructed()
		{
			base.OnViewConstructed();
			_zoomView.viewTweenAlpha.PlayForward();
			NavigationController.PushViewControllerPopUp(new LoadingOverlayViewController());
			if (File.Exists(_picture.TexturePath))
			{
				loadTexture();
			}
			else
			{
				MonoDownloader.Instance.StartDownload(_picture.ExternalTexturePath, _picture.TexturePath, task =>
				{
					if (task.IsSuccesfull)
					{
						loadTexture();
					}
					else if (NavigationController.TopViewController is LoadingOverlayViewController)
					{
						NavigationController.PopViewController();
					}
				});
			}
		}

		private void loadTexture()
		{
			// The download may finish after DisposeView has set the view to null.
			if (_zoomView != null)
			{
				LocalTextureLoader.RequestTexture(_zoomView, _picture.TexturePath, _zoomView.image);
			}
		}

		private void onCloseClick(GameObject go)
		{
			PopView();
		}

		protected override void PopView()
		{
			// The back key and both buttons all end here; the flag keeps the fade and pop to one
			// run.
			if (PopViewCalled)
			{
				return;
			}
			base.PopView();
			_zoomView.viewTweenAlpha.SetOnFinished(NavigationController.PopViewController);
			_zoomView.viewTweenAlpha.PlayReverse();
		}

		public override void DisposeView()
		{
			// Clearing the finish handler keeps a later tween end from popping again after
			// disposal.
			_zoomView.viewTweenAlpha.onFinished.Clear();
			_zoomView.image.mainTexture = null;
			_zoomView = null;
			_picture = null;
			base.DisposeView();
		}
	}
}
