/*
 * Builds the pages for the player's own images, which can also be shared to a server. Build and
 * rebuild first make sure the local set matches the shared photos, loading them behind a loading
 * overlay if it does not. They then center on the picture given by the game state's server index.
 * An empty set shows a first-photo pop-up instead of pages. Pages are sorted newest first and null
 * pictures are skipped. Deleting a shared photo removes it from the server before removing it
 * locally, and the page and callback are kept in fields until that finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using SavedGames.Utils;
using Game.UI.PictureSetBuilder;
using Messages;
using UnityEngine;
using Utils;

namespace Game.UI.PagesBuilder
{
    public class MyImagesPagesBuilder : PagesBuilder, ICanDeletePage
    {
        /// <summary>
        /// Holds the gallery reference used by the pop-up and loading callbacks; cleared in
        /// Dispose.
        /// </summary>
        private MainMyImagesArgs args;

        public override bool IsCanPlay { get { return true; } }

        public override Type BuilderType { get { return typeof(MyImagesPagesBuilder); } }

        protected override Comparison<Transform> SortingComparision
        {
            get
            {
                return Assets.Scripts.Shared.SortingComparison.SortByCreationPictureSetTimeReverse;
            }
        }

        /// <summary>
        /// State for the deletion in progress, filled by DeletePageItem and cleared after success
        /// or error. These fields hold one deletion at a time.
        /// </summary>
        private IPageItem _deletingPage;
        private Action _deletingCallback;

        public override void Init(MainBuilderArgsBase args)
        {
            // args becomes null here if a different args type is passed.
            this.args = args as MainMyImagesArgs;
            base.Init(args);
        }

        public override void BuildHidden(PictureSet pictureSet = null)
        {
            if (PostingPhotoManager.Instance.IsMyImageMatchSharedPhoto)
            {
                OnBuildHidden(pictureSet);
            }
            else
            {
                LoadPicture(OnBuildHidden, pictureSet);
            }
        }

        private void OnBuildHidden(PictureSet pictureSet = null)
        {
            // An AvailableSize of zero means there are no images, so the first-photo pop-up
            // offering camera or gallery is shown instead of building.
            if (Content.MyImages.AvailableSize > 0)
            {
                SetCenterPictureByServerIndex();
                base.BuildHidden(pictureSet);
            }
            else
            {
                ShowPopUpFirstPhoto();
            }
        }

        public override void Build()
        {
            Build(Content.MyImages);
        }

        /// <summary>
        /// Differs from the base Build: saved games are loaded first, null slots get no page, and
        /// pictures with unlock timers are not marked.
        /// </summary>
        public override void Build(PictureSet pictureSet)
        {
            BuildedSet = pictureSet;
            SavedGamesLoader.Load();
            for (var i = 0; i < pictureSet.Pictures.Length; i++)
            {
                if (pictureSet.Pictures[i] == null)
                {
                    continue;
                }
                AddItem(pictureSet.Pictures[i]);
            }
            uiWidget.alpha = 1;
            Reposition();
        }

        protected override IMainPageItem SpawnItem()
        {
            return pagesPool.Spawn(grid.transform).GetComponent<MyImagesPageItem>();
        }

        /// <summary>
        /// Adds a page for each non-null picture that has no page yet, matched by Picture, instead
        /// of appending by position as the base does.
        /// </summary>
        protected override void addLackPictures(PictureSet pictureSet)
        {
            var list = buildedItems.Select(x => x.Picture).ToList();
            foreach (var picture in pictureSet.Pictures)
                if (picture != null && !list.Contains(picture))
                    AddItem(picture);
        }

        /// <summary>
        /// Maps non-null pictures in order onto the existing items, with j counting only non-null
        /// slots. Example: pictures [A, null, B] go to items 0 and 1.
        /// </summary>
        protected override void changePicture(PictureSet pictureSet)
        {
            var j = 0;
            for (var i = 0; i < pictureSet.Pictures.Length; i++)
            {
                if (pictureSet.Pictures[i] != null)
                {
                    buildedItems[j].ChangePicture(pictureSet.Pictures[i]);
                    j++;
                }
            }
        }

        protected override IEnumerator RepositionCoroutine()
        {
            _isCenterOnPossible = false;
            yield return repositionUI();
            _isCenterOnPossible = true;
            // The gallery flag triggers a one-time jump to the newest image. It is cleared so
            // later repositions return to the last played picture.
            if (MyImagesGallery.IsNeedShowLastAdded)
            {
                MyImagesGallery.IsNeedShowLastAdded = false;
				centerOnLastAdded();
            }
			else
			{
				centerOnLastPlayed();
			}
			// If no last picture is recorded yet, the page now centered is recorded as the last
			// picture.
			if (_lastPageSafekeeper.LastPictureIndex == -1 && SelectedPageItem != null)
			{
				_lastPageSafekeeper.SetLastPictureIndex(SelectedPageItem.Picture);
			}
            OnBuilded(true);
        }

        private void centerOnLastAdded()
        {
            var index = getLastAddedIndex();
            var pageItem = getItemByIndex(index);
            centerOnItem(pageItem);
        }

        private int getLastAddedIndex()
        {
            // The newest image is the available picture at the last position. If there is none,
            // index 0 is used.
            var lastAddedPicture = Content.MyImages.GetAvailablePicture(Content.MyImages.Size - 1);
            var index = lastAddedPicture != null ? lastAddedPicture.IndexInPictureSet : 0;
            return index;
        }

        public void DeletePageItem(IPageItem item, Action callback)
        {
            // On an empty set nothing happens and the callback is not called.
            if (BuildedSet.AvailableSize == 0)
                return;

            _deletingCallback = callback;
            _deletingPage = item;

            // Photos registered as shared must be removed from the server first; other photos are
            // deleted locally only.
            if (PostingPhotoManager.Instance.LocalMyInfo.isContainsPictureSetIndex(_deletingPage.Picture.IndexInPictureSet))
                DeleteFromServer();
            else
                DeleteFromLocal();
        }

        private void DeleteFromServer()
        {
            if(InternetStatus.IsInternetAvailable)
            {
                // Translates the local picture-set index into the server index used by the delete
                // request.
                int serverIndex = PostingPhotoManager.Instance.LocalMyInfo.GetServerIndex(_deletingPage.Picture.IndexInPictureSet);
                PostingPhotoManager.Instance.DeletePhoto(serverIndex, onImageDeletedFromServer);
            }
            else
            {
                handleErrorDeletingItem();
            }
        }

        private void onImageDeletedFromServer(bool isSuccess)
        {
            if (isSuccess)
                DeleteFromLocal();
            else
                handleErrorDeletingItem();
        }

        /// <summary>
        /// Removes the picture's message, refreshes availability, hides and recycles the page, then
        /// deletes the picture from its set. Clearing the remembered last picture and repositioning
        /// follow before the callback is called.
        /// </summary>
        private void DeleteFromLocal()
        {
            MessagesManager.Instance.DeleteMessage(_deletingPage.Picture.IndexInPictureSet);
            BuildedSet.UpdatePicturesAvailability();
            _deletingPage.GameObject.SetActive(false);
            ((IPoolItem)_deletingPage).Recycle();

            // The file name is captured first and used to drop every built item showing this
            // picture.
            var fileName = _deletingPage.Picture.Filename;
            _deletingPage.Picture.PictureSet.DeletePicture(_deletingPage.Picture);
            buildedItems.RemoveAll(x => x.Picture.Filename == fileName);

            _lastPageSafekeeper.ClearLastPicture();
            _deletingPage = null;
            Reposition();
            _deletingCallback.CallActionIfNotNull();
        }

        /// <summary>
        /// Any failure, offline or from the server, shows the no-internet pop-up and drops the
        /// pending deletion without calling the callback.
        /// </summary>
        private void handleErrorDeletingItem()
        {
            StandardPopUp.ShowNoInternetPopUp(null);
            clearDeletingObjectsCache();
        }

        private void clearDeletingObjectsCache()
        {
            _deletingCallback = null;
            _deletingPage = null;
        }

        public override void Dispose()
        {
            args = null;
            clearDeletingObjectsCache();
            base.Dispose();
        }

        /// <summary>
        /// A pending server index from the game state selects the page to center on, but only if it
        /// belongs to a shared photo. The index is reset to its default in either case, so it is
        /// used once.
        /// </summary>
        private void SetCenterPictureByServerIndex()
        {
            if (GameState.IsServerIndexExist)
            {
                if (PostingPhotoManager.Instance.LocalMyInfo.isContainsServerIndex(GameState.ServerIndex))
                {
                    var index = PostingPhotoManager.Instance.LocalMyInfo.ListInfoSharedPhoto[GameState.ServerIndex];
                    SetCenterPictureIndex(index);
                }
                GameState.SetDefaultServerIndex();
            }
        }

        private void ShowPopUpFirstPhoto()
        {
            // Each choice pops the pop-up first. Exit reports the build as failed through
            // OnBuildedCallback.
            var popUpFirstPhoto = new PopUpFirstPhotoController();

            popUpFirstPhoto.onCameraClick += () => {
                NavigationController.PopViewController();
                args.myGallery.OnOpenCameraButton(Content.MyImages);
            };
            popUpFirstPhoto.onGalleryClick += () => {
                NavigationController.PopViewController();
                args.myGallery.OnOpenImageGalleryButton(Content.MyImages);
            };
            popUpFirstPhoto.onExitClick += () => {
                NavigationController.PopViewController();
                OnBuildedCallback.CallActionIfNotNull(false);
            };

            NavigationController.PushViewControllerPopUp(popUpFirstPhoto);
        }

        /// <summary>
        /// Shows the loading overlay and asks the gallery to load images from the server. When
        /// loading ends, it pops the top view controller and passes the original set to onLoaded.
        /// </summary>
        public void LoadPicture(Action<PictureSet> onLoaded, PictureSet set)
        {
            StandardPopUp.ShowLoadingOverlay();
            args.myGallery.LoadMyImagesInServer(() => {
                NavigationController.PopViewController();
                onLoaded.CallActionIfNotNull(set);
            });
        }

        public override void Rebuild(PictureSet pictureSet)
        {
            if (PostingPhotoManager.Instance.IsMyImageMatchSharedPhoto)
            {
                SetCenterPictureByServerIndex();
                base.Rebuild(pictureSet);
            }
            else
            {
                // Ignores the set argument and rebuilds the original pictureSet after loading.
                LoadPicture(delegate (PictureSet set) {
                    SetCenterPictureByServerIndex();
                    base.Rebuild(pictureSet);
                }, pictureSet);
            }
        }
    }
}
