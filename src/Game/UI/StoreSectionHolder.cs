/*
 * A store section of picture-set tiles laid out in an NGUI grid. Init keeps the section,
 * subscribes to language events, sizes grid cells by screen type, sets the header, sorts the sets
 * by purchase status and creates one StorePackageItem per displayable set, keyed by PackageName.
 * The builder calls the overrides to fan enable, disable, status refresh, cover refresh, the
 * visible-texture query and Dispose out to the tiles. A tile click is routed by the set's state to
 * the main screen, a preview popup or another popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using DLC.Localization;
using SmartLocalization;
using UnityEngine;

namespace Game.UI
{
	public class StoreSectionHolder : StoreSectionBase
	{

		const string popularSectionSpritenName = "sectionBgPopular";
		const string usualSectionSpriteName = "sectionBgUsual";

		/// <summary>
		/// Assigned section.PictureSets itself, not a copy, so it sees the in-place sort done in
		/// Init.
		/// </summary>
		protected List<PictureSet> sets = new List<PictureSet>();
		[SerializeField]
		UISprite _spriteSectionBg;

		UIGrid _packageGrid;
		UILabel _sectionLabelName;

		StoreSection section;
		StoreSectionContentType _sectionType;

		/// <summary>
		/// Keyed by PackageName; set names must be unique within a section, since Dictionary.Add
		/// throws on a duplicate key.
		/// </summary>
		Dictionary<string, StorePackageItem> _buildedPackages;
		[HideInInspector]
		public bool Ready = false;

		public int PackagesCount {
			get { return _buildedPackages.Count; }
		}
		
		GameObject _catchedGameObject;
		
		public override void Init(StoreSection section)
		{		
			this.section = section;
			_catchedGameObject = gameObject;
			LanguageManager.Instance.OnChangeLanguage += OnLangaguageChanges;
			SmartLocalizationManager.OnLanguageUpdated += OnLangaguageChanges;

			_buildedPackages = new Dictionary<string, StorePackageItem>();
			
			_packageGrid = GetComponentInChildren<UIGrid>();
			_packageGrid.maxPerLine = 4;
			// Smartphones override to 490 by 450; otherwise cells are 600 by 500 on wide screens
			// and 500 by 400 elsewhere.
			_packageGrid.cellWidth = (ScreenSizeHelper.IsWideScreen) ? 600 : 500;
			_packageGrid.cellHeight = (ScreenSizeHelper.IsWideScreen) ? 500 : 400;
			if (ScreenSizeHelper.isSmartphone ()) {
				_packageGrid.cellWidth = 490f;
				_packageGrid.cellHeight = 450f;
			}

			_sectionType = section.ContentType;
			
			sets = section.PictureSets;
			
			setSectionName(section);

			// The same list as section.PictureSets, so sorting reorders the section's own data.
			List<PictureSet> sortedPictureSets = section.PictureSets;
			sortPictureSets(ref sortedPictureSets);
			 
			createSectionPackages(_catchedGameObject, sortedPictureSets);
		}

		void OnLangaguageChanges(LanguageManager lan)
		{
			if(section != null){
				setSectionName(section);
			}
		}

		void sortPictureSets(ref List<PictureSet> sectionPictureSets)
		{
			sectionPictureSets.Sort(SortingComparison.SortPictureSetPurchaseStatus);
		}
		void setSectionName(StoreSection section)
		{
			// The header is only set for PICTURES sections with a name; a section named exactly
			// "New" gets the popular background, any other gets the usual one.
			if(_sectionType == StoreSectionContentType.PICTURES) {
				if(!String.IsNullOrEmpty(section.Name)) {
					_sectionLabelName = GetComponentInChildren<UILabel>();

					if(section.Name.Equals("New")){
						_spriteSectionBg.spriteName = popularSectionSpritenName;
					}else{
						_spriteSectionBg.spriteName = usualSectionSpriteName;
					}

					_sectionLabelName.text = section.TranslatedSectionName;
				}
			}
		}

		void createSectionPackages(GameObject holder, List<PictureSet> sets)
		{
			foreach (PictureSet set in sets) {
				if(set != null) {
					// Sets not flagged for display and the image of the day get no tile.
					if(set.ShouldBeDisplayed == true && !set.IsImageOfTheDay){
						createPackage(holder, set);
					}
				}
			}
		}

		public override void _OnEnable()
		{
			if(_buildedPackages != null) {
				foreach (StorePackageItem package in _buildedPackages.Values) {
					package._OnEnable();
				}
			}
		}

		public override void _OnDisable()
		{
			if(_buildedPackages != null) {
				foreach (StorePackageItem package in _buildedPackages.Values) {
					package._OnDisable();
				}
			}
		}

		void createPackage(GameObject holder, PictureSet set)
		{
			GameObject packageObject = NGUITools.AddChild (_packageGrid.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.STORE_PACKAGE_ITEM));
			StorePackageItem itemPackage = packageObject.GetComponent<StorePackageItem>();

			// Refreshes the set's status first so the tile's setPrice in Init sees the current
			// state.
			set.UpdateStatus();
			itemPackage.Init(set, OnPictureSetClick);

			_buildedPackages.Add(itemPackage.PackageName, itemPackage);
		}

		/// <summary>
		/// Returns only tiles that are visible and still loading; the builder waits on exactly
		/// these.
		/// </summary>
		public override List<IHaveTexture> GetVisibleLoadingTextures()
		{
			List<IHaveTexture> result = new List<IHaveTexture>();

			foreach (KeyValuePair<string, StorePackageItem> item in _buildedPackages) {
				if(item.Value.IsVisible && !item.Value.IsTextureLoaded) {
					result.Add(item.Value);
				}
			}

			return result;
		}

		#region picture set flow

		void OnPictureSetClick(PictureSet set) {
			// Clicks are ignored while a preview popup is on top and while the set is downloading.
			// An available set pops to MainController and is built there; an opened one shows a
			// preview; otherwise its alias is saved under a settings key and ScamViewController is
			// pushed.
			if (NavigationController.TopViewController.GetType() == typeof(PreviewPackageViewController)) { return; }

			Debug.Log("OnPackage click " + set.Alias);

			if(set.Status != PictureSetStatus.DOWNLOADING){
				if (set.isAvailable) {
					NavigationController.PopViewControllerToView(typeof(MainController));
					MainController.BuildPictureSet(set);
				}
				else if(set.PackageOpened) {
					NavigationController.PushViewControllerPopUp(new PreviewPackageViewController(set, false, 0));
				}
				else {
					SettingsManager.SetString("last_clicked_package_code", set.Alias);
					NavigationController.PushViewControllerPopUp(new ScamViewController());
				}
			}
		}

		#endregion

		public override void UpdatePackagesCover(string coverPath)
		{
			foreach (KeyValuePair<string, StorePackageItem> item in _buildedPackages) {
				// Matches on the full cover path string, so only tiles showing that file reload.
				if(item.Value.CoverPath == coverPath){
					item.Value.UpdateCover();
				}
			}
		}

		public override void UpdatePackagesStatus()
		{
			foreach (KeyValuePair<string, StorePackageItem> item in _buildedPackages) {
				item.Value.UpdateStatus();
			}
		}

		public override Coroutine Reposition()
		{
			// Returns the running coroutine so the builder can yield until this grid is laid out.
			return StartCoroutine(alignPackagesCotourine());
		}
		
		IEnumerator alignPackagesCotourine()
		{
			yield return new WaitForEndOfFrame();
			_packageGrid.Reposition();
			yield return new WaitForEndOfFrame();
		}
		
		/// <summary>
		/// Unsubscribes and stops pending alignment first; each tile then destroys its own object
		/// before this section destroys itself.
		/// </summary>
		public override void Dispose()
		{
			LanguageManager.Instance.OnChangeLanguage -= OnLangaguageChanges;
			SmartLocalizationManager.OnLanguageUpdated -= OnLangaguageChanges;

			StopAllCoroutines();
			CancelInvoke();

			foreach(KeyValuePair<string,StorePackageItem> pair in _buildedPackages){
				pair.Value.Dispose();
			}

			_buildedPackages.Clear();

			Destroy(this.gameObject);
		}
	}

}
