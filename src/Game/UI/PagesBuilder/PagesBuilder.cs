/*
 * Base class for horizontally scrolled page lists of a picture set, built on NGUI scroll view,
 * grid and center-on-child components found under this object. Init must run first: it takes the
 * page pool, finds the empty scroll view and grid, wires centering and resets the scroll. Build or
 * Rebuild spawns or reuses one page item per picture. Reposition then lays the grid out between
 * end-of-frame waits and centers on a requested, last played or first bought picture, recording it
 * in the LastPageSafekeeper. Dispose recycles every item and destroys the component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DLC;
using Game.UI.PagesBuilder;
using Game.UI.PictureSetBuilder;
using UnityEngine;
using Utils.Timer;

namespace Game.UI.PagesBuilder
{
	public abstract class PagesBuilder : MonoBehaviour, IPagesBuilder
	{
		/// <summary>
		/// Remembers the last set alias and picture index; a new one is created on every Init.
		/// </summary>
		public LastPageSafekeeper _lastPageSafekeeper;

		private const float showViewTweenDuration = 0.3f;

		private DLC.PictureSet _pictureSet;
		protected UIScrollView scrollView;
		protected UIGrid grid;
		protected UICenterOnChild centerOnChild;
		protected TweenAlpha tweenAlpha;
		protected UIWidget uiWidget;
		protected IObjectPool pagesPool;
		protected List<IMainPageItem> buildedItems;

		/// <summary>
		/// False while layout runs, so centering events caused by repositioning do not overwrite
		/// the remembered picture.
		/// </summary>
		protected bool _isCenterOnPossible;

		public abstract bool IsCanPlay
		{
			get;
		}

		public System.Action<bool> OnBuildedCallback { get; set; }

		public System.Action<Picture> OnPictureClick { get; set; }

		public abstract Type BuilderType
		{
			get;
		}

		public virtual IMainPageItem SelectedPageItem
		{
			get
			{
				// If the lookup throws, for example when nothing is centered, the first built item
				// is used, or null when there are no items.
				IMainPageItem pageItem = null;
				try
				{
					pageItem = centerOnChild.centeredObject.GetComponent<IMainPageItem>();
				}
				catch
				{
					if (buildedItems  != null && buildedItems.Count > 0)
						pageItem = buildedItems[0];
				}

				return pageItem;
			}
		}

		public virtual PictureSet BuildedSet
		{
			get
			{
				return _pictureSet;
			}
			set
			{
				_pictureSet = value;
				// Setting the set also records its alias as the last set, so value must not be
				// null.
				_lastPageSafekeeper.SetLastPictureSetAlias(value.Alias);
			}
		}

		public virtual UIGrid Grid
		{
			get
			{
				return grid;
			}
		}

		public virtual UICenterOnChild CenterOnChild
		{
			get
			{
				return centerOnChild;
			}
		}

		protected virtual System.Comparison<Transform> SortingComparision
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// -1 means no picture was requested. centerOnLastPlayed uses a requested index once and
		/// then resets it.
		/// </summary>
		private int _centeredPictureIndex = -1;
		private int CenteredPictureIndex
		{
			get{ return _centeredPictureIndex; }
			set{ _centeredPictureIndex = value; }
		}

		public virtual void Init(MainBuilderArgsBase args)
		{
			pagesPool = args.pool;
			buildedItems = new List<IMainPageItem>();
			_lastPageSafekeeper = new LastPageSafekeeper(this);
			initScroll();
			initGrid();
			initCenterOnChild();
			resetScroll();
			initShowAnimation();
		}

		public virtual void SetCenterPictureIndex(int centeredPictureIndex)
		{
			CenteredPictureIndex = centeredPictureIndex;
		}

		private void initScroll()
		{
			var scrolles = new List<UIScrollView>(GetComponentsInChildren<UIScrollView>());
			// Uses the first scroll view whose first child has no children.
			scrollView = scrolles.Find(delegate(UIScrollView x) {
                    return x.transform.GetChild(0).transform.childCount == 0;
            });
            scrollView.panel.ResetAndUpdateAnchors();
		}

		private void initGrid()
		{
			var grids = new List<UIGrid>(scrollView.GetComponentsInChildren<UIGrid>());
			// Uses the first grid with no children. Each cell is as wide as the panel, so one page
			// fills the view.
			grid = grids.Find(delegate(UIGrid x) {
				return x.transform.childCount == 0;
			});
			grid.cellWidth = scrollView.panel.width;
			setSorting();
		}

		private void initCenterOnChild()
		{
			centerOnChild = grid.GetComponent<UICenterOnChild>();
			centerOnChild.onCenter += OnCentered;
			// Centering snaps immediately during the first build. changeRepositionType turns this
			// off after OnBuilded.
			centerOnChild.RecenterImmediatly = true;
		}

		private void initShowAnimation()
		{
			tweenAlpha = grid.GetComponent<TweenAlpha>();
			tweenAlpha.duration = showViewTweenDuration;
			uiWidget = grid.GetComponent<UIWidget>();
			uiWidget.alpha = 1;
		}

		protected virtual void setSorting()
		{
			if(SortingComparision == null)
			{
				grid.sorting = UIGrid.Sorting.None;
				grid.onCustomSort = null;
			}
			else
			{
				grid.sorting = UIGrid.Sorting.Custom;
				grid.onCustomSort = SortingComparision;
			}
		}

		public abstract void Build();

		public virtual void BuildHidden(DLC.PictureSet pictureSet = null)
		{
			// The grid is inactive while building and alpha ends at 0, so pages are built unseen.
			// ShowView or ShowViewAnimated reveals them.
			grid.gameObject.SetActive(false);
			if (pictureSet == null)
				Build();
			else
				Build(pictureSet);
			uiWidget.alpha = 0;
			grid.gameObject.SetActive(true);
		}

		/// <summary>
		/// Adds an item for every picture, null entries included, then lays out and marks pictures
		/// that have running unlock timers.
		/// </summary>
		public virtual void Build(DLC.PictureSet pictureSet)
		{
			BuildedSet = pictureSet;
			for (var i = 0; i < pictureSet.Pictures.Length; i++)
			{
				AddItem(pictureSet.Pictures[i]);
			}
			uiWidget.alpha = 1;
			Reposition();
			markUnlockingPictures();
		}

		public virtual void OnBuilded(bool isSuccess)
		{
			grid.gameObject.SetActive(true);
			OnBuildedCallback.CallActionIfNotNull(isSuccess);
			StartCoroutine(changeRepositionType(isSuccess));
		}

		private IEnumerator changeRepositionType(bool isSuccess)
		{
			// On failure the wait lasts the show tween duration of 0.3 s; on success it lasts one
			// frame.
			yield return new WaitForSeconds(isSuccess ? 0 : showViewTweenDuration);
			centerOnChild.RecenterImmediatly = false;
		}

        public virtual void AddItem(Picture picture)
        {
            var item = SpawnItem();
            item.Init(picture);
            buildedItems.Add(item);
		}		

		protected abstract IMainPageItem SpawnItem();

		/// <summary>
		/// Reuses existing items: the item count is matched first, then each item receives its new
		/// picture.
		/// </summary>
		public virtual void Rebuild(PictureSet pictureSet)
		{
			centerOnChild.RecenterImmediatly = true;

			BuildedSet = pictureSet;

			arrangePicturesCount(pictureSet);
			changePicture(pictureSet);
			Reposition();
			markUnlockingPictures();
		}

		public virtual void UpdatePictureStatusState()
		{
			var picture = SelectedPageItem.Picture;
			var mode = GameState.Mode;
			var isRotationEnable = PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled;
			// If there is no saved game for the current mode and rotation setting, the selected
			// picture's status is reset to DEFAULT.
			var savedGame = SavedGames.Utils.SavedGamesLoader.Find(picture, mode, isRotationEnable);
			if (savedGame == null)
				picture.SetStatus(mode, isRotationEnable, PictureStatusState.DEFAULT);
		}

		protected virtual void changePicture(PictureSet pictureSet)
		{
			// Indexes pictures by item position, so the item count must not exceed the picture
			// count.
			for (var i = 0; i < buildedItems.Count; i++)
			{
				buildedItems[i].ChangePicture(pictureSet.Pictures[i]);
			}
		}

		protected void arrangePicturesCount(PictureSet pictureSet)
		{
			if(buildedItems.Count == pictureSet.Pictures.Length)
				return;

			if (pictureSet.Pictures.Length > buildedItems.Count)
				addLackPictures(pictureSet);
            else
                removeExtraPictures(pictureSet);
        }

		protected virtual void addLackPictures(PictureSet pictureSet)
		{
			// Appends by position: each new item takes the picture at the current item count.
			// Example: with 3 items and 5 pictures, pictures 3 and 4 are added.
			var index = pictureSet.Pictures.Length - buildedItems.Count;
			while (index-- > 0)
			{
				var picture = pictureSet.Pictures[buildedItems.Count];
				AddItem(picture);
			}
		}

        private void removeExtraPictures(PictureSet pictureSet)
        {
            // Recycles items from the end until the count matches the pictures.
            while (pictureSet.Pictures.Length < buildedItems.Count)
            {
                buildedItems[buildedItems.Count - 1].Recycle();
                buildedItems.RemoveAt(buildedItems.Count - 1);
            }
        }

		public virtual void Reposition()
		{
			StartCoroutine(RepositionCoroutine());
		}

		protected virtual IEnumerator RepositionCoroutine()
		{
			_isCenterOnPossible = false;
			yield return repositionUI();

			_isCenterOnPossible = true;
			centerOnLastPlayed();

			OnBuilded(true);
		}

		protected IEnumerator repositionUI()
		{
			// Waits for the end of a frame before and after, so the grid, scroll reset and
			// recenter work on the updated layout.
			yield return new WaitForEndOfFrame();
			grid.Reposition();
			scrollView.ResetPosition();
			centerOnChild.Recenter();
			yield return new WaitForEndOfFrame();
		}

		public virtual void UpdateCovers(string cover)
		{
			for(var i = 0; i < buildedItems.Count; i++)
			{
				buildedItems[i].UpdateCover();
			}
		}

		private void OnCentered(GameObject go)
		{
			// Ignores centering during layout or when there are no items. Otherwise the centered
			// picture becomes the last picture.
			if(!_isCenterOnPossible || SelectedPageItem == null || buildedItems == null || buildedItems.Count == 0)
				return;

			var pageItemPicture = SelectedPageItem.Picture;
			_lastPageSafekeeper.SetLastPictureIndex(pageItemPicture);
		}

		public virtual void Dispose()
		{
			// Stops pending reposition coroutines before the fields they use are nulled.
			StopAllCoroutines();
			OnPictureClick = null;
			OnBuildedCallback = null;
			centerOnChild.onCenter -= OnCentered;
			resetScroll();

			while (buildedItems.Count > 0)
			{

                buildedItems[0].Recycle();
				buildedItems.RemoveAt(0);
			}
			buildedItems.Clear();
			buildedItems = null;
			pagesPool = null;
			_pictureSet = null;
			scrollView = null;
			centerOnChild = null;
			grid = null;

			// Destroys only this component; the items were already recycled above.
			Destroy(this);
		}

		private void resetScroll()
		{
			scrollView.DisableSpring();
			grid.transform.localPosition = Vector3.zero;
			scrollView.panel.clipOffset = Vector2.zero;
		}

		public void ShowView()
		{
			uiWidget.alpha = 1;
		}

		public void ShowViewAnimated()
		{
			uiWidget.alpha = 0;
			tweenAlpha.tweenFactor = 0;
			tweenAlpha.PlayForward();
		}

		public void HideView()
		{
			uiWidget.alpha = 0;
		}

		protected virtual void centerOnLastPlayed()
		{
			IMainPageItem targetPageItem = null;
			// A requested index wins once. Otherwise the last played picture is used if bought,
			// else the first bought picture, else index 0.
			if(CenteredPictureIndex != -1)
			{
				targetPageItem = getItemByIndex(CenteredPictureIndex);

				CenteredPictureIndex = -1;
			}
			else
			{
				var index = getLastPlayedPictureIndex();
				targetPageItem = getItemByIndex(index);
			}

			centerOnItem(targetPageItem);
		}

		private int getLastPlayedPictureIndex()
		{
			var lastPlayedPicture = BuildedSet.GetPictureByAliasAndIndex(_lastPageSafekeeper.LastPictureSetAlias, _lastPageSafekeeper.LastPictureIndex);
			lastPlayedPicture = lastPlayedPicture != null && lastPlayedPicture.IsBought() ? lastPlayedPicture : null;
			var index = lastPlayedPicture != null ? lastPlayedPicture.IndexInPictureSet : getFirstBuyedPictureIndex();
			return index;
		}

		private int getFirstBuyedPictureIndex()
		{
			var targetPicture = BuildedSet.Pictures.ToList().Find(x => x != null && x.IsBought());
			return targetPicture == null ? 0 : targetPicture.IndexInPictureSet;
		}

		protected virtual void centerOnItem(IMainPageItem item)
		{
			if (item != null)
			{
                _lastPageSafekeeper.SetLastPictureIndex(item.Picture);
                centerOnChild.CenterOn(item.GameObject.transform);
            }
        }

		public void centerOnItem(int index)
		{
			var item = getItemByIndex(index);
			centerOnItem(item);
		}

        protected IMainPageItem getItemByIndex(int index)
        {
            // Matches by index in the set, not by list position, and returns null when no item has
            // that index.
            return buildedItems.Find(x => x.Picture.IndexInPictureSet == index);
        }

		protected void markUnlockingPictures()
		{
			// Marks every picture that has a running unlock timer, belongs to this set and has a
			// built item. The cast requires those items to implement ICanUnlockingPageItem.
			var ids = TimerManager.UnlockPictureTimerFinder.GetUnlockingPicturesSingleId();

			foreach (var id in ids)
			{
				var picture = BuildedSet.GetPictureBySingleID(id);
				if (picture != null)
				{
					var item = buildedItems.Find(x => x.Picture != null && x.Picture.IndexInPictureSet == picture.IndexInPictureSet);
					if (item != null)
						((ICanUnlockingPageItem)item).MarkAsUnlocking();
				}
			}
		}
	}
}
