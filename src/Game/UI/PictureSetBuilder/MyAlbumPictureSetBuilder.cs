/*
 * Builds the paged My Albums view. Init caches the scroll points manager and the sorting holder,
 * subscribes to sorting changes and then runs the base Init. Build adds the My Photo and
 * image-of-the-day tiles before the base Build, and then sizes the scroll points to the page
 * count. Items are sorted and split into pages of at most six. When the sorting changes, the pages
 * are torn down, items are shown or hidden by the current predicate, and pages are rebuilt from
 * the visible items only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Engine.UI.ScrollPoints;
using DLC;
using UnityEngine;

namespace Game.UI.PictureSetBuilder
{
    /// <summary>
    /// Takes care of creation a My Albums view.
    /// </summary>
    public class MyAlbumPictureSetBuilder : PictureSetBuilder, IMyAlbumBuilder
    {
        /// <summary>
        /// Maximum number of items per page: 14 items give pages of 6, 6 and 2.
        /// </summary>
        private const int PackagesInPage = 6;
        /// <summary>
        /// Pages in creation order. They are rebuilt on each sorting change, and the list is null
        /// after Dispose.
        /// </summary>
        private List<MyAlbumPage> _buildedPages;

        private ScrollPointsManager _scrollPointsManager;
        private PackagesSortingHolder _packagesSortingHolder;

        public Action OnReposition { get; set; }

        public override Predicate<PictureSet> PickSetCondition
        {
            get { return _packagesSortingHolder.Current; }
        }

        /// <summary>
        /// Must run before Build. The sorting holder is initialised before it is subscribed to, and
        /// centerOnChild is adjusted only after base.Init.
        /// </summary>
        public void Init(IObjectPool pool, MyAlbumView albumView)
        {
            _buildedPages = new List<MyAlbumPage>();
            _scrollPointsManager = GetComponentInChildren<ScrollPointsManager>();
            _packagesSortingHolder = GetComponentInChildren<PackagesSortingHolder>();
            _packagesSortingHolder.Init();
            _packagesSortingHolder.OnSortingChanged += onSortingChanged;
            base.Init(pool);

            centerOnChild.RecenterImmediatly = false;
            centerOnChild.springStrength *= 2;
        }

        /// <summary>
        /// The two custom tiles go into BuildedItems first, so createPackageItems pages them
        /// together with the regular sets. Centering is hooked up only after the pages exist.
        /// </summary>
        public override void Build(OrderedMap<string, PictureSet> pictureSets, string centeredPictureSet)
        {
            createMyPhotoItem();
            createIotdItem();

            base.Build(pictureSets,centeredPictureSet);
            _scrollPointsManager.Init(_buildedPages.Count);
            centerOnChild.onCenter += onBuilderCenterOnPage;
        }

        void createMyPhotoItem()
		{
			GameObject prefab = ((CustomPackagesPool)packagesPool).SpawnMyPhotoPackage(this.grid.transform);
			MyPhotoPackageItem item = prefab.GetComponent<MyPhotoPackageItem>();
			item.Init(Content.MyImages, delegate (PictureSet pictureSet)
			{
			});
			item.Alias = "AAB";
			BuildedItems.Add(item);
		}

		void createIotdItem()
		{
			GameObject prefab = ((CustomPackagesPool)packagesPool).SpawnIotdPackage(this.grid.transform);
			MyAlbumIotdPackageItem item = prefab.GetComponent<MyAlbumIotdPackageItem>();
			item.Init(Content.ImageOfTheDayPictureSet, delegate (PictureSet pictureSet)
			{
			});
			item.Alias = "AAA";
			BuildedItems.Add(item);
		}

		void createMorePuzzlesItem()
		{
			GameObject prefab = ((CustomPackagesPool)packagesPool).SpawnMorePuzzlesPackage(this.grid.transform);
			MorePuzzlesPackageItem item = prefab.GetComponent<MorePuzzlesPackageItem>();
			item.Init(null, delegate (PictureSet pictureSet)
			{
			});
			item.Alias = "ZZZ";
			BuildedItems.Add(item);
		}


        /// <summary>
        /// Spawns one pooled prefab per set and fills it, so BuildedItems holds the custom tiles
        /// plus one item per set. All of them are then paged.
        /// </summary>
        protected override void createPackageItems(OrderedMap<string, PictureSet> pictureSets)
        {
            for (int i = 0; i < pictureSets.Count; i++)
            {
                GameObject prefab = GetPrefabItem();
                var packageItem = FillItem(prefab, pictureSets.GetItem(i));
                BuildedItems.Add(packageItem);
            }

            createPagesItems(BuildedItems);
        }

        /// <summary>
        /// Sorts the list in place, then fills pages. The inner loop breaks at the sixth item
        /// without advancing i, and the outer i++ moves on to the next item. With 8 items, items
        /// 0–5 go on page 1 and 6–7 on page 2. An empty list creates no pages.
        /// </summary>
        private void createPagesItems(List<IPictureSetItem> items)
        {
            items.Sort((item1, item2) => item1.Transform.SortByCurrentActivePictureSetReverse(item2.Transform));
            for (int i = 0; i < items.Count;i++)
            {
                MyAlbumPage page = getNewPage();

                for (; items.Count > i; i++)
                {
                    page.AddItems(items[i]);
                    items[i].Transform.SetParent(page.ItemsHolderTransform, false);
                    page.gameObject.SetActive(false);
                    page.gameObject.SetActive(true);
                    items[i].Transform.localScale = Vector3.one;
                    if (page.PackagesCount >= PackagesInPage)
                    {
                        break;
                    }
                }

                _buildedPages.Add(page);
            }
        }

        /// <summary>
        /// The prefab must carry a MyAlbumPackageItem. Its clicks go to onPackageClick, which
        /// forwards them to OnPackageClick.
        /// </summary>
        public override IPictureSetItem FillItem(GameObject go, PictureSet set)
        {
            var item = go.GetComponent<MyAlbumPackageItem>();
            item.Init(set, onPackageClick);
            return item;
        }

        /// <summary>
        /// The page becomes a child of the grid, while the items go under the page's own holder.
        /// </summary>
        private MyAlbumPage getNewPage()
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MY_ALBUM_PAGE));
            MyAlbumPage page = go.GetComponent<MyAlbumPage>();
            page.Init();
            return page;
        }

        protected override GameObject GetPrefabItem()
        {
            return packagesPool.Spawn(grid.transform);
        }

        /// <summary>
        /// Each page repositions in turn, and each waits one frame. The base layout runs after
        /// that, and OnReposition fires last.
        /// </summary>
        protected override IEnumerator RepositionCoroutine()
        {
            for (int i = 0; i < _buildedPages.Count; i++)
            {
                yield return _buildedPages[i].Reposition();
            }
            yield return base.RepositionCoroutine();
            OnReposition.CallActionIfNotNull();
        }

        protected override void centerOnPackage()
        {
        }

        /// <summary>
        /// Unsubscribes first so no sorting or centering event reaches a builder being torn down.
        /// Item scales are reset, and pages are disposed (detaching their items) before the base
        /// disposal.
        /// </summary>
        public override void Dispose()
        {
            _packagesSortingHolder.OnSortingChanged -= onSortingChanged;
            centerOnChild.onCenter -= onBuilderCenterOnPage;
            BuildedItems.ForEach(x =>
            {
                x.Transform.localScale = Vector3.one;
            });
            _buildedPages.ForEach(x => x.Dispose());
            _buildedPages.Clear();
            _buildedPages = null;
            base.Dispose();
        }

        private void onPackageClick(PictureSet pictureSet)
        {
			OnPackageClick.CallActionIfNotNull<PictureSet>(pictureSet);
        }

        /// <summary>
        /// A null object is ignored. Otherwise the page's index in the grid becomes the active
        /// scroll point.
        /// </summary>
        private void onBuilderCenterOnPage(GameObject centeredobject)
        {
            if (centeredobject == null) return;

            _scrollPointsManager.UpdatePoints(grid.GetIndex(centeredobject.transform));
        }

        /// <summary>
        /// Because &amp;&amp; binds before ||, an item is shown when the predicate is "All" and its
        /// alias is custom, or when the current predicate accepts the set found by its alias. Only
        /// items that are then active are paged again.
        /// </summary>
        private void onSortingChanged()
        {
            _buildedPages.ForEach(x => x.Dispose());
            _buildedPages.Clear();
            foreach (var item in BuildedItems)
            {
                item.GameObject.SetActive(_packagesSortingHolder.PredicateName == "All" && item.Alias.IsPictureSetCustom() || _packagesSortingHolder.Current(Content.GetPictureSet(item.Alias)));
            }
            var activeItems = new List<IPictureSetItem>();
            foreach (IPictureSetItem item in BuildedItems)
            {
                if (item.GameObject.activeSelf)
                {
                    activeItems.Add(item);
                }
            }
            createPagesItems(activeItems);
            Reposition();
        }
    }
}
