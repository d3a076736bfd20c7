/*
 * One store tile bound to a PictureSet. Init sizes the tile by screen type, fills the name and
 * picture count, reuses or downloads the cover, sets the price badge, routes clicks to the
 * caller's callback and subscribes to two language events. Through IHaveTexture the builder can
 * wait on it: LocalTextureLoaded sets IsTextureLoaded, and IsVisible comes from the cover loader.
 * Tiles join the static UpdatePackageStateAction in _OnEnable and leave it in _OnDisable, so
 * invoking it refreshes the badge of every enabled tile. Dispose undoes the subscriptions and
 * destroys the tile.
 */
using DLC;
using DLC.Downloader;
using SmartLocalization;
using System;
using System.Collections.Generic;
using TextureLoader;
using UnityEngine;

namespace Game.UI {
	public class StorePackageItem : MonoBehaviour, IHaveTexture, IDisposable {

		/// <summary>
		/// Starts as an empty lambda so it can be invoked with no null check even when no tile is
		/// subscribed.
		/// </summary>
		public static Action UpdatePackageStateAction = () => {};

		string _name = string.Empty;
		string _alias;
		public string Alias { get { return _alias; } }

		[SerializeField]
		TextureLoader.CoverLoader _coverLoader;

		public UIWidget MainHolder;
		public UITexture packageTexture;
		public UILabel packageText;
		public GameObject spriteFree;
		public GameObject spritePaid;
		public UILabel labelPrice;
		[SerializeField]
		UILabel _labelPictureCount;
		public GameObject labelLoading;

		PictureSet _pictureSet;
		bool _textureLoaded = false;

		private Action<PictureSet> onPackagesClickCallback;

		/// <summary>
		/// The setter stores the raw name, which StoreSectionHolder uses as a dictionary key, but
		/// the label shows the translated name.
		/// </summary>
		public string PackageName {
			get { return _name; }
			set {
				_name = value;
				packageText.text = _pictureSet.TranslatedName;
			}
		}

		public string CoverPath { get { return _pictureSet.CoverPath; } }

		public void Init (PictureSet set, Action<PictureSet> onPackagesClickCallback)
		{
			// The smartphone check runs last and wins: 350 on smartphones, otherwise 420 on wide
			// screens and 350 elsewhere.
			MainHolder.height = (ScreenSizeHelper.IsWideScreen) ? 420 : 350;
			if(ScreenSizeHelper.isSmartphone())
			{
				MainHolder.height = 350;
			}

			// Must be set before PackageName, whose setter reads it.
			_pictureSet = set;
			this.onPackagesClickCallback = onPackagesClickCallback;

			gameObject.name = "Package " + _pictureSet.Alias;
			_alias = _pictureSet.Alias;

			PackageName = _pictureSet.Name;

			_labelPictureCount.text = _pictureSet.AvailableSize.ToString();
			initCover();
			setPrice();
			
			UIEventListener.Get(gameObject).onClick = onPackageClick;

			LanguageManager.Instance.OnChangeLanguage += this.OnLanguageChanged;
			DLC.Localization.SmartLocalizationManager.OnLanguageUpdated += OnLanguageChanged;
		}

		#region Click handling

		void onPackageClick (GameObject go)
		{
			if (onPackagesClickCallback != null) {
				onPackagesClickCallback(_pictureSet);
			}
		}

		#endregion

		#region Cover load

		public void UpdateCover () {
			// Unity's overloaded equality makes this false once the object is destroyed, which
			// matters when a download callback or cover event arrives after Dispose.
			if(this != null && packageTexture != null) {
				LocalTextureLoader.RequestTexture(this, CoverPath, packageTexture);
			}
		}

		#endregion

		public void UpdateStatus () {
			setPrice();
		}

		void initCover()
		{	
			// The cached file is reused only if it exists and the set is not flagged for refresh;
			// otherwise the cover is downloaded to CoverPath and the flag cleared on success. The
			// null check in the callback covers a tile disposed before the download ends.
			if (System.IO.File.Exists(CoverPath) && !_pictureSet.UpdateCover) {
				UpdateCover();
			}
			else {
				MonoDownloader.Instance.StartDownload(_pictureSet.ExternalCoverPath, CoverPath, (DownloaderTask task) => {
					if(task.IsSuccesfull) {
						if(_pictureSet != null) {
							_pictureSet.UpdateCover = false;
							UpdateCover();
						}
					}
				});
			}
		}

		#region Unity Events

		public void _OnEnable()
		{
			UpdatePackageStateAction += UpdatePackageState;
		}

		public void _OnDisable()
		{
			UpdatePackageStateAction -= UpdatePackageState;
		}

		void UpdatePackageState()
		{
			if (_pictureSet != null) {
				setPrice();
			}
		}

		#endregion

		#region Setting properties

		/// <summary>
		/// Badge priority: available shows none; paid and purchasable shows the paid badge with its
		/// cost; paid, not purchasable and not NOT_DOWNLOADED shows none; anything else shows the
		/// free badge.
		/// </summary>
		void setPrice()
		{
			if (_pictureSet.isAvailable) {
				spriteFree.SetActive(false);
				spritePaid.SetActive(false);
			}
			else if( _pictureSet.IsPaid && _pictureSet.CouldBePurchased) {
				spriteFree.SetActive(false);
				spritePaid.SetActive(true);
				labelPrice.text = _pictureSet.Cost;
			}
			else if( _pictureSet.IsPaid && !_pictureSet.CouldBePurchased && _pictureSet.Status != PictureSetStatus.NOT_DOWNLOADED) {
				spriteFree.SetActive(false);
				spritePaid.SetActive(false);
			}
			else {
				spriteFree.SetActive(true);
				spritePaid.SetActive(false);
			}
		}
		#endregion

		#region Destroy

		public void Dispose ()
		{
			UIEventListener.Get(gameObject).onClick = null;

			onPackagesClickCallback = null;

			LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
			DLC.Localization.SmartLocalizationManager.OnLanguageUpdated -= OnLanguageChanged;

			// Only textures with an empty name are destroyed; named ones are just detached from
			// the widget.
			if(packageTexture != null && packageTexture.mainTexture != null) {
				packageTexture.RemoveFromPanel();
				if(string.IsNullOrEmpty(packageTexture.mainTexture.name)){
					Destroy(packageTexture.mainTexture);
				}
				packageTexture.mainTexture = null;
			}
			packageTexture = null;
			
			_pictureSet = null;

			NGUITools.Destroy(this.gameObject);
		}

		#endregion

		/// <summary>
		/// Called back by LocalTextureLoader after RequestTexture; the builder's texture wait reads
		/// the flag set here.
		/// </summary>
		public void LocalTextureLoaded (List<UITexture> victims) {
			if (this != null && labelLoading != null) {
				labelLoading.SetActive(false);
			}
			_textureLoaded = true;
		}

		private void OnLanguageChanged (LanguageManager lan)
		{
			if (_pictureSet != null) {
				packageText.text = _pictureSet.TranslatedName;
			}
		}

		public bool IsTextureLoaded {
			get { return _textureLoaded; }
		}

		public bool IsVisible {
			get { return _coverLoader.Visible; }
		}
	}
}
