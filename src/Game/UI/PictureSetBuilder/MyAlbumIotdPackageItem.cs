/*
 * Shows the image-of-the-day tile. Init takes today's picture from the set by day of the month.
 * Its cover is loaded from the local file when present, or else downloaded to that path and then
 * loaded. LocalTextureLoaded hides the loading indicator once the texture arrives. A click closes
 * the top view, shows a loading overlay and builds the set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ads;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Engine.UI.ScrollPoints;
using DLC;
using Game.UI.PictureSetBuilder;
using UnityEngine;

namespace Game.UI.PictureSetBuilder
{
    public class MyAlbumIotdPackageItem : CustomPackageItem, IHaveTexture
    {
		[SerializeField]
		private UITexture _packageTexture;
		[SerializeField]
		private GameObject loading;
		[SerializeField]
		private IOTDTimerControl _timer;

		public override void Init(PictureSet set, Action<PictureSet> clickCallback)
		{
			base.Init(set, clickCallback);
			if (set == null)
			{
				return;
			}
			// The index is the day of the month minus one: on the 15th it reads Pictures[14]. The
			// set therefore needs at least as many pictures as days elapsed in the month.
			Picture todayPicture = set.Pictures[DateTime.Today.Day-1];
			this.initCover(this._packageTexture, todayPicture.CoverPath, todayPicture.ExternalCoverPath);

			_timer.Init();
		}

		private void initCover(UITexture texture, string texturePath, string externalTexturePath)
		{
			if (File.Exists(texturePath))
			{
				LoadTexture(texture, texturePath);
			}
			else
			{
				// The texture is loaded only if the download succeeds; after a failed download the
				// loading indicator stays visible.
				Singleton<DLC.Downloader.MonoDownloader>.Instance.StartDownload(externalTexturePath, texturePath, delegate(DownloaderTask task)
				{
					if (task.IsSuccesfull)
					{
						LoadTexture(texture, texturePath);
					}
				});
			}
		}

		private void LoadTexture(UITexture texture, string texturePath)
		{
			// this != null uses Unity's overloaded equality, so a download callback that arrives
			// after the item was destroyed does not request the texture.
			if (this != null && texture != null && File.Exists(texturePath))
			{
				LocalTextureLoader.RequestTexture(this, texturePath, texture);
			}
		}

		protected override void onPackageClick(GameObject go)
        {
            NavigationController.TopViewController.MarkViewAsQuickPopped();
            NavigationController.PopViewController();
            NavigationController.PushViewControllerPopUp(new LoadingOverlayViewController());

            MainController.BuildPictureSet(pictureSet);
        }


        public void LocalTextureLoaded(List<UITexture> victims)
        {
            if (this != null && this.loading != null)
            {
                this.loading.SetActive(false);
            }
        }

        public bool IsVisible
        {
            get { return true; }
            private set { }
        }
    }
}
