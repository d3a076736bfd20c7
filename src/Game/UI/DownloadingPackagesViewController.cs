/*
 * Shows a popup that downloads a list of picture sets one after another, with a progress bar, a
 * counter and a cover image. Both constructors copy only the usable sets and add the view prefab
 * under the UI root, and OnViewCreation then fetches the view component. ShowView starts the first
 * download. Each finished set advances currentPackage and starts the next, until the last one is
 * passed to BuildPictureSet. Cancelling by back or overlay (when allowed) or a failed download
 * stops the pending tasks, marks the current set not downloaded and fades the view out before it
 * is popped.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using DLC.Downloader;
using Game.UI;
using SmartLocalization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.UI
{
	public class DownloadingPackagesViewController : DownloadableViewController
	{
		#region Fields

		private DownloadingPackagesView downloadPackagesView;
		/// <summary>
		/// Tasks of the current download; replaced by each RequestPictureSet call and stopped by
		/// RemoveTasks.
		/// </summary>
		private List<DownloaderTask>    tasksList = new List<DownloaderTask>();
		/// <summary>
		/// When false, the back button is hidden, overlay clicks are ignored and each set is marked
		/// for autoload before it downloads.
		/// </summary>
		private bool                    _isCanCancel = true;


		#region Properties

		private List<PictureSet> listDownloadPackages;

		/// <summary>
		/// Index of the set being downloaded; it reaches the list's Count once the last set has
		/// finished.
		/// </summary>
		private int _currentdownloadPackage;

		private int currentPackage
		{
			get { return _currentdownloadPackage; }
			set
			{
				_currentdownloadPackage = value;
			}
		}

		#endregion
		#endregion

		#region MonoBehaviour

		public DownloadingPackagesViewController(StoreBundle bundle, bool isCanCancel = true) : base(typeof(DownloadingPackagesViewController))
		{
			_isCanCancel = isCanCancel;
			listDownloadPackages = new List<PictureSet>();

			// Trading items with no matching picture set are skipped, so the list can be shorter
			// than the bundle.
			foreach (var item in bundle.TradingItems)
			{
				var picture = Content.GetPictureSetByProductID(item.ProductID);

				if (picture != null)
				{
					listDownloadPackages.Add(picture);
				}
			}

			viewObject = NGUITools.AddChild (ViewControllerBase.m_uiRoot.gameObject, PrefabsManager.LoadPrefab (PrefabsManager.PREFABS_FEATURES.DOWNLOADING_PACKAGES_VIEW));
		}

		public DownloadingPackagesViewController(List<PictureSet> listPackages, bool isCanCancel = true) : base(typeof(DownloadingPackagesViewController))
		{
			_isCanCancel = isCanCancel;
			listDownloadPackages = new List<PictureSet>();

			foreach (var item in listPackages)
			{
				if (item != null)
				{
					listDownloadPackages.Add(item);
				}
			}

			viewObject = NGUITools.AddChild (ViewControllerBase.m_uiRoot.gameObject, PrefabsManager.LoadPrefab (PrefabsManager.PREFABS_FEATURES.DOWNLOADING_PACKAGES_VIEW));
		}

		public override void OnViewCreation ()
		{
			downloadPackagesView = viewObject.GetComponent<DownloadingPackagesView>();
		}

		public override void HandleBackAction ()
		{
			// Back is ignored entirely for a non-cancellable download.
			if (_isCanCancel)
			{
				RemoveTasks();
				listDownloadPackages[currentPackage].Status = PictureSetStatus.NOT_DOWNLOADED;
				PopView ();
			}
		}

		public override void PrepareViewBeforeShow ()
		{
			if (_isCanCancel)
			{
				UIEventListener.Get (downloadPackagesView.btnBack).onClick    = OnBackBtnClick;
				UIEventListener.Get (downloadPackagesView.btnOverlay).onClick = OnBackBtnClick;
			}
			else
			{
				downloadPackagesView.btnBack.SetActive(false);
				UIEventListener.Get (downloadPackagesView.btnOverlay).onClick = null;
			}

			// The counter starts at the number of finished sets over the total, e.g. "0" of "3"
			// before any set completes.
			downloadPackagesView.labelCountDowloaded.text = string.Format(LanguageManager.Instance.GetTextValue("Download_bundle"), currentPackage.ToString(), listDownloadPackages.Count.ToString());
			downloadPackagesView.coverLoader.Init(listDownloadPackages[currentPackage]);
		}

		public override void ShowView()
		{
			// The first download is requested before the base class shows the view.
			downloadPackagesBundle();

			base.ShowView();
		}

		public override void PrepareViewBeforeHide ()
		{
			if (_isCanCancel)
			{
				UIEventListener.Get (downloadPackagesView.btnBack).onClick    = null;
				UIEventListener.Get (downloadPackagesView.btnOverlay).onClick = null;
			}
		}

		public override void OnViewConstructed ()
		{
			downloadPackagesView.viewTweenAlpha.PlayForward();
		}


		protected override void PopView ()
		{
			// Returns early when PopViewCalled is already true, so the fade-out is not started a
			// second time.
			if (PopViewCalled)
			{
				return;
			}

			base.PopView();

			// The controller leaves navigation only after the reverse alpha tween has finished.
			downloadPackagesView.viewTweenAlpha.SetOnFinished(new EventDelegate (onTweenFinished));
			downloadPackagesView.viewTweenAlpha.PlayReverse();
		}

		private void onTweenFinished ()
		{
			NavigationController.PopViewController();
		}

		public override void DisposeView ()
		{
			downloadPackagesView.coverLoader.Dispose();
			// Nulling the list makes a download callback that arrives after disposal skip both of
			// its branches.
			listDownloadPackages.Clear();
			listDownloadPackages = null;
			tasksList.Clear();
			tasksList = null;
			base.DisposeView ();
		}

		#endregion

		#region Button Handlers

		private void OnBackBtnClick (GameObject sender)
		{
			HandleBackAction ();
		}

		private void downloadPackagesBundle()
		{
			if (listDownloadPackages[currentPackage] != null)
			{
				string locale               = LanguageManager.Instance.GetTextValue("Images_Key");
				// Label reads the translated name, then the size and the localized "Images_Key"
				// word in parentheses, e.g. "Cats (24 images)".
				downloadPackagesView.labelNameAndCountPackages.text = listDownloadPackages[currentPackage].TranslatedName + " (" + listDownloadPackages[currentPackage].Size + " " + locale + ")";

				// A set whose files are already present is counted as finished at once, with no
				// request.
				if (listDownloadPackages[currentPackage].FilesFound == false)
				{
					if (_isCanCancel == false)
					{
						setPackageAutoload (listDownloadPackages[currentPackage]);
					}

					// On success the set's status is refreshed and the next set starts; on failure
					// the same cleanup as a cancel runs. Both branches need this controller, the
					// list and the current entry to be non-null.
					tasksList = ContentLoader.RequestPictureSet(listDownloadPackages[currentPackage].Alias, OnDownloadingPackageProgress, delegate (bool isDownloaded)
					{
						if (isDownloaded && this != null && listDownloadPackages != null && listDownloadPackages[currentPackage] != null)
						{
							listDownloadPackages[currentPackage].UpdateStatus();
							OnDownloadedOnePackagesBundle();
						}
						else if (!isDownloaded && this != null && listDownloadPackages != null && listDownloadPackages[currentPackage] != null)
						{
							RemoveTasks();
							listDownloadPackages[currentPackage].Status = PictureSetStatus.NOT_DOWNLOADED;
							PopView();
						}
					});
				}
				else
				{
					OnDownloadedOnePackagesBundle();
				}
			}
		}

		private void OnDownloadingPackageProgress(float progress)
		{
			downloadPackagesView.progresBar.value = progress;
		}

		private void OnDownloadedOnePackagesBundle()
		{
			// Trace with three sets: after the first finishes, currentPackage becomes 1, the
			// counter reads 1 of 3, the progress resets to 0, the cover switches and set 1 starts.
			// After the third, currentPackage is 3, no longer below Count, so the set at index 2
			// is built.
			currentPackage++;
			downloadPackagesView.labelCountDowloaded.text = string.Format(LanguageManager.Instance.GetTextValue("Download_bundle"), currentPackage, listDownloadPackages.Count);
			downloadPackagesView.progresBar.value         = 0;

			if (currentPackage < listDownloadPackages.Count)
			{
				downloadPackagesView.coverLoader.ChangePicture(listDownloadPackages[currentPackage]);
				downloadPackagesBundle();
			}
			else
			{
				PictureSet thisBundle = listDownloadPackages[currentPackage - 1];
				BuildPictureSet(thisBundle, 0);
			}
		}

		private void RemoveTasks()
		{
			if (tasksList != null)
			{
				// Each non-null task is stopped and the list is cleared, so a second call stops
				// nothing.
				foreach (var task in tasksList)
				{
					if (task != null)
					{
						MonoDownloader.Instance.StopDownload(task);
					}
				}

				tasksList.Clear();
			}
		}

		private void setPackageAutoload (PictureSet set)
		{
			set.Autoload = true;

			// The autoload flag is persisted right away.
			ContentLoader.Save();
		}

		#endregion
	}
}
