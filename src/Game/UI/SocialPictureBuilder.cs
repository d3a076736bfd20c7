/*
 * Builds a paged feed of public photos inside a scrolling table. Build shows a loading overlay and
 * requests a page of 18 photos. Each accepted page adds a photo section and a new "next" section
 * whose button requests the following page; a share section is added only on the first page. A
 * coroutine then lays out the sections and the table and reports completion through
 * OnStorePackagesBuilded. Init must run before Build, and Dispose tears down all sections and
 * resets the page count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// SocialPictureBuilder responsible to edit the current content of this component 
    /// related to Sections - load assets if needed, positions, defines the size.
    /// </summary>
    public class SocialPictureBuilder : MonoBehaviour
    {
        public Action<bool> OnStorePackagesBuilded;
        private const int MAX_PAGES_COUNT = 2;

        private UIScrollView _sectionsScroll;
        private UITable _sectionsHolderTable;
        private List<IStoreSocialSimpleSection> _sectionHolders;
	    /// <summary>
	    /// The number of pages received so far. It also sets the request offset, pagesCount * 18.
	    /// </summary>
	    private int pagesCount = 0;
	    private SectionNextPhoto nextPhoto;
	    private SocialSectionHolder lastPhotoHolder;

        public void Init()
        {
            _sectionsScroll = GetComponentInChildren<UIScrollView>();
            _sectionsHolderTable = GetComponentInChildren<UITable>();
            _sectionHolders = new List<IStoreSocialSimpleSection>();
        }

        public void Build()
        {
            NavigationController.PushViewControllerPopUp(new LoadingOverlayViewController());
            LoadPublicPhotos();
        }



        private void createSectionNew(Dictionary<int, PostedPhoto> postedPhotos)
        {
            GameObject go = NGUITools.AddChild(_sectionsHolderTable.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.STORE_SOCIAL_SECTION_SET));
            SocialSectionHolder _sectionHolder = go.GetComponent<SocialSectionHolder>();
            _sectionHolder.Init(postedPhotos);
            _sectionHolders.Add(_sectionHolder);

	        lastPhotoHolder = _sectionHolder;
        }

        private void createSectionSharePhoto()
        {
            GameObject go = NGUITools.AddChild (_sectionsHolderTable.gameObject, PrefabsManager.LoadPrefab (PrefabsManager.PREFABS_FEATURES.STORE_SOCIAL_SECTION_SHARE_PHOTO));
            IStoreSocialSimpleSection _sectionHolder = go.GetComponent<IStoreSocialSimpleSection>();
            _sectionHolder.Init();
            _sectionHolders.Add (_sectionHolder);
        }

        private void createSectionNextPhoto()
        {
            GameObject go = NGUITools.AddChild (_sectionsHolderTable.gameObject, PrefabsManager.LoadPrefab (PrefabsManager.PREFABS_FEATURES.STORE_SOCIAL_SECTION_NEXT_PHOTO));
            SectionNextPhoto _sectionHolder = go.GetComponent<SectionNextPhoto>();
	        _sectionHolder.Init (this);
            _sectionHolders.Add (_sectionHolder);
	        nextPhoto = _sectionHolder;
        }

		public void LoadPublicPhotos () {
			// Asks for 18 photos and skips pagesCount * 18 of them. For example, the second
			// request (pagesCount 1) skips the first 18.
			PostingPhotoManager.Instance.GetLastPublicPhotos(Assets.Scripts.Shared.Socialization.MyProfileManager.Instance.Profile.player.HardwareID, TYPE_SORT.DEFAULT, 18, pagesCount * 18, OnReceivedPostedPhoto);
		}

		private void OnReceivedPostedPhoto (bool isSucces, Dictionary<int, PostedPhoto> postedPhotos) {
			// Trace with full pages. The first page sets pagesCount to 1 and adds share, photo and
			// next sections. The second sets it to 2, removes the earlier next section and adds
			// photos and a new next section. A third request still passes (2 <= 2): pagesCount
			// becomes 3, its photos are added and the check below removes the new next section. A
			// page with fewer than 18 photos also removes the next section.
			if (postedPhotos.Count > 0 && isSucces && pagesCount <= MAX_PAGES_COUNT) {
				pagesCount ++;
				if (pagesCount < MAX_PAGES_COUNT) {
					createSectionSharePhoto ();
				} else {
					DisableLastNextSection ();
				}

				createSectionNew (postedPhotos);

				StartCoroutine (repositionCoroutine ());
				createSectionNextPhoto();
			} else {
				DisableLastNextSection ();
			}

			if (postedPhotos.Count < 18 || pagesCount > MAX_PAGES_COUNT) {
				DisableLastNextSection();
			}
		}

		/// <summary>
		/// Disposes the latest next section and drops it from the list. nextPhoto keeps its
		/// reference until Dispose clears it.
		/// </summary>
		private void DisableLastNextSection () {
			if (nextPhoto != null) {
          		nextPhoto.Dispose ();
				_sectionHolders.Remove (nextPhoto);
			}
		}

        /// <summary>
        /// Waits on each section's Reposition in list order. The table is repositioned one frame
        /// later, after the sections are done.
        /// </summary>
        private IEnumerator repositionCoroutine()
        {
            yield return new WaitForEndOfFrame();
            foreach (IStoreSocialSimpleSection section in _sectionHolders)
            {
                yield return section.Reposition();
            }

            yield return new WaitForEndOfFrame();
            _sectionsHolderTable.Reposition();
            yield return new WaitForEndOfFrame();
			// Only after the first page is the scroll reset and the overlay pushed by Build
			// popped. Later pages leave the scroll position as it is and clear centerOnChild.
			if (pagesCount < MAX_PAGES_COUNT) {
				_sectionsScroll.ResetPosition ();
			}
            OnStorePackagesBuilded.CallActionIfNotNull(true);
			if (pagesCount < MAX_PAGES_COUNT) {
				NavigationController.PopViewController ();
			} else {
				_sectionsScroll.centerOnChild = null;
			}
        }

        /// <summary>
        /// Coroutines are stopped before the sections are disposed, so a running layout pass does
        /// not reach destroyed sections.
        /// </summary>
        public void Dispose()
        {
            AvatarManager.Instance.Dispose();
            StopAllCoroutines();
            OnStorePackagesBuilded = null;
            _sectionHolders.ForEach(x => x.Dispose());
            _sectionHolders.Clear();
	        pagesCount = 0;
	        nextPhoto = null;
        }
    }

}
