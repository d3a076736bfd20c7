/*
 * Builds the store's scrollable column of sections from Content.Instance.StoreSections and keeps
 * it in step with later content changes. Init must run first: it caches the scroll view and table,
 * creates the section list and subscribes to cover-ready events. Build then sorts the section
 * data, creates picture-set and banner sections under the table, moves the banner to the top, and
 * starts a coroutine that lays out every level, waits for visible covers and finally raises
 * OnStorePackagesBuilded. _buildedSections is the shared list that the enable, disable, status,
 * cover and dispose calls fan out over. DeleteBanner replaces the banner section and puts off the
 * relayout to EnableSection when the object is inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;
using DLC;

namespace Game.UI {
	public class StorePackageBuilder : MonoBehaviour
	{
		/// <summary>
		/// Raised at the end of repositionCoroutine, after layout and the texture wait; Dispose
		/// clears it.
		/// </summary>
		public Action OnStorePackagesBuilded;

		UIScrollView _sectionsScroll;
		UITable _sectionsHolderTable;
		StoreSectionBanner _bannerSection;
		/// <summary>
		/// Every section this builder created, in creation order; it stays null until Init, which
		/// UpdateSections, updatesPackageCover and destroyBuldedSections rely on.
		/// </summary>
		List<StoreSectionBase> _buildedSections = null;

		public static Action onBundlePurchased;

		/// <summary>
		/// Set when DeleteBanner runs while this object is inactive, so that the next EnableSection
		/// replays buildFinish.
		/// </summary>
		bool lastPackageInBanner = false;

		#region Builder methods

		public void Init ()
		{
			_buildedSections = new List<StoreSectionBase>();
			
			_sectionsScroll = GetComponentInChildren<UIScrollView>();
			_sectionsHolderTable = GetComponentInChildren<UITable>();

			// Paired with the unsubscription in Dispose; without it the static event would keep
			// calling into this builder after teardown.
			ContentLoader.OnCoverReady += updatesPackageCover;
		}
		
		public void Build ()
		{
			createSections();
			
			buildFinish();
		}

		public void UpdateSections() {
			foreach (StoreSectionBase section in _buildedSections) {
				section.UpdatePackagesStatus ();
			}
		}

		void createSections ()
		{
			List<StoreSection> storeSections = new List<StoreSection>();
			storeSections.AddRange(Content.Instance.StoreSections.Values);
			// Sort uses StoreSection's own ordering, which fixes the order sections are added as
			// children of the table.
			storeSections.Sort();

			foreach (StoreSection storeSection in storeSections) {
				
				// Only PICTURES sections and BANNERS_SET sections with active banners get an
				// object; other content types are skipped.
				if(storeSection.ContentType == StoreSectionContentType.PICTURES) {
					сreateSection(storeSection);
				}
				else if (storeSection.ContentType == StoreSectionContentType.BANNERS_SET && storeSection.GetActiveBanners().Count != 0) {
					createBannerSection(storeSection);
				}
			}
		}

		void сreateSection(StoreSection section)
		{
			// A section with no picture sets produces no object and is not tracked.
			if(section.PictureSets.Count == 0){return;}
			
			GameObject packageSectionObject = NGUITools.AddChild (_sectionsHolderTable.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.STORE_SECTION_SET));
			StoreSectionHolder sectionHolder = packageSectionObject.GetComponent<StoreSectionHolder>();

			packageSectionObject.name = section.SectionUIObjectName;
			

			// Stretches the section relative to the scroll view rather than its own parent.
			sectionHolder.GetComponent<UIStretch>().container = _sectionsScroll.gameObject;
			sectionHolder.Init(section);
			_buildedSections.Add(sectionHolder);
		}

		void createBannerSection(StoreSection section) {
			
			GameObject bannerSectionObject = NGUITools.AddChild (_sectionsHolderTable.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.STORE_SECTION_BANNER_SET));
			
			bannerSectionObject.name = section.SectionUIObjectName;

			StoreSectionBanner sectionHolder = bannerSectionObject.GetComponent<StoreSectionBanner>();

			sectionHolder.GetComponent<UIStretch>().container = _sectionsScroll.gameObject;
			sectionHolder.Init(section);

			// Only one banner section is tracked; ChangeStateBanner and DeleteBanner work on this
			// reference.
			_bannerSection = sectionHolder;
			_buildedSections.Add (sectionHolder);
		}

		public void EnableSection()
		{
			// Replays a relayout deferred by DeleteBanner before enabling the sections.
			repositionAfterPurchasedLastPackageInBanner();
			
			if (_buildedSections != null){
				foreach(StoreSectionBase section in _buildedSections){
					section._OnEnable();
				}
			}
		}

		public void ChangeStateBanner () {
			if(_bannerSection != null) {
				
				// Content.orderBanner gets one entry per active banner in StoreSectionBanner.Init,
				// so fewer active banners now than ordered entries means one dropped out. Example:
				// 5 ordered, 4 active, so the banner is rebuilt.
				StoreSection bannerSection = Content.Instance.StoreSections.Values.First(item => item.ContentType == StoreSectionContentType.BANNERS_SET);
				
				if(bannerSection.GetActiveBanners().Count < Content.orderBanner.Count) {
					DeleteBanner();
				}
			}
		} 

		public void OnDisableSection()
		{
			if (_buildedSections != null) {
				foreach(StoreSectionBase section in _buildedSections){
					section._OnDisable();
				}
			}
		}

		IEnumerator repositionCoroutine ()
		{
			// Each step waits a frame so NGUI has sized the inner grids before the table measures
			// them, and the table before the scroll view resets.
			yield return new WaitForEndOfFrame();
			
			foreach(StoreSectionBase section in _buildedSections){
				// Picture sections return their grid coroutine; the banner section returns null,
				// which waits a single frame.
				yield return section.Reposition();
			}

			yield return new WaitForEndOfFrame();

			_sectionsHolderTable.Reposition();

			yield return new WaitForEndOfFrame();
			_sectionsScroll.ResetPosition();
			
			yield return waitingTexturesLoading();
			
			if(OnStorePackagesBuilded != null){
				OnStorePackagesBuilded();
			}
		}

		/// <summary>
		/// With no visible covers pending it waits a flat 0.5 s. Otherwise it polls at each frame
		/// end until all are loaded or 5 s have passed, pushes a loading overlay once if still
		/// waiting after 1 s, pads the total to 0.5 s, then pops the overlay if it is on top.
		/// Example: covers ready at 0.2 s, so it waits 0.3 s more with no overlay. Covers ready at
		/// 3 s, so the overlay shows at about 1 s and is popped at 3 s.
		/// </summary>
		IEnumerator waitingTexturesLoading() {
			float startTime = Time.time;
			float vertushokDelay = 1f;
			float minDelayBeforeShowing = 0.5f;
			float timeout = 5f;
			bool isVertushokShowed = false;
			List<IHaveTexture> waitingTextures = new List<IHaveTexture>();
			
			foreach (StoreSectionBase section in _buildedSections) {
				waitingTextures.AddRange(section.GetVisibleLoadingTextures());				
			}

			if(waitingTextures.Count == 0){
				Debug.Log("Min reposition delay");
				yield return new WaitForSeconds(minDelayBeforeShowing);
			}else{
				Debug.Log("Waiting textures reposition delay. textures count "+waitingTextures.Count);
				bool isAnyTexturesLoading = true;
				while(isAnyTexturesLoading && Time.time < startTime + timeout){
					yield return new WaitForEndOfFrame();
					isAnyTexturesLoading = false;
					foreach(IHaveTexture item in waitingTextures){
						if(!item.IsTextureLoaded){
							isAnyTexturesLoading = true;
							break;
						}
					}
					
					if(!isVertushokShowed && Time.time > startTime + vertushokDelay){
						NavigationController.PushViewControllerPopUp(new LoadingOverlayViewController());
						isVertushokShowed = true;
					}
				}
				if(Time.time < startTime + minDelayBeforeShowing){
					yield return new WaitForSeconds(minDelayBeforeShowing - (Time.time - startTime));
				}
				if(NavigationController.TopViewController.GetType() == typeof(LoadingOverlayViewController)){
					NavigationController.PopViewController();
				}
			}
		}

		/// <summary>
		/// Fans the path reported by ContentLoader out to every section; each matches it against
		/// its own packages.
		/// </summary>
		void updatesPackageCover(string coverPath)
		{
			foreach(StoreSectionBase section in _buildedSections){
				section.UpdatePackagesCover(coverPath);
			}
		}

		void buildFinish ()
		{
			if(_bannerSection != null) {
				// Keeps the banner first among the table's children whatever its sort position.
				_bannerSection.transform.SetSiblingIndex(0);
			}

			StartCoroutine(repositionCoroutine());
			if (_buildedSections != null){
				foreach(StoreSectionBase section in _buildedSections){
					section._OnEnable();
				}
			}
		}

		#endregion

		#region Destroy & Disposing

		public void Dispose ()
		{
			// Stops a pending reposition or texture wait before the sections it walks are
			// destroyed.
			StopAllCoroutines();
			OnStorePackagesBuilded = null;

			DLC.ContentLoader.OnCoverReady -= updatesPackageCover;
			
			сlearBuilder();
		}

		void сlearBuilder()
		{
			destroyBuldedSections();
		}

		void destroyBuldedSections()
		{
			// Each section's Dispose destroys its own GameObject; the list is cleared afterwards
			// so later fan-outs find nothing.
			foreach(StoreSectionBase section in _buildedSections){
				section.Dispose();
			}

			_buildedSections.Clear();
		}
		
		/// <summary>
		/// Destroys the current banner section and builds a new one from the first BANNERS_SET
		/// section that still has active banners, placing it first. The layout reruns now if the
		/// object is active; otherwise it is flagged for EnableSection.
		/// </summary>
		public void DeleteBanner() {
			_buildedSections.Remove(_bannerSection);
			_bannerSection.Dispose();
			
			List<StoreSection> storeSections = new List<StoreSection>();
			storeSections.AddRange(Content.Instance.StoreSections.Values);
			
			StoreSection bannerData = storeSections.Find(item => item.ContentType == StoreSectionContentType.BANNERS_SET && item.GetActiveBanners().Count != 0);
			
			if(bannerData != null) {
				createBannerSection(bannerData);
				_bannerSection.transform.SetSiblingIndex(0);
			}
			
			if(gameObject.activeInHierarchy) {
				buildFinish();
			} else {
				lastPackageInBanner = true;
			}
		}

		void repositionAfterPurchasedLastPackageInBanner() {
			if(lastPackageInBanner) {
				lastPackageInBanner = false;
				buildFinish();
			}
		}

		#endregion
	}
}
