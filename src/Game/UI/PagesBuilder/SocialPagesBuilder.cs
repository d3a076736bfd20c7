/*
 * Builds the pages of the social picture set. Before a hidden build or a rebuild, if
 * PostingPhotoManager reports missing social photos, it shows a loading overlay and asks the
 * SocialPicturesCreator from its args to fetch them. It then pops the top view controller and
 * continues. Building first centers on the picture matching any pending server index. If the set
 * has no available pictures, a store or community popup opens instead of the builder. Pages can
 * also be deleted, which removes the server mapping, recycles the item, deletes the picture and
 * repositions the grid.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using SavedGames.Utils;
using SmartLocalization;
using UnityEngine;
using Utils.Timer;

namespace Game.UI.PagesBuilder
{
    public class SocialPagesBuilder : PagesBuilder, ICanDeletePage
    {
        public override bool IsCanPlay { get { return true; } }
        public override Type BuilderType { get { return typeof(SocialPagesBuilder); } }
        private MainSocialArgs args;

        public override void Init(MainBuilderArgsBase args)
        {
            // The as cast gives null for any other args type. Later calls to LoadPicture then have
            // no creator to use.
            this.args = args as MainSocialArgs;
            base.Init(args);
        }

        protected override Comparison<Transform> SortingComparision { get { return null; } }

        public override void BuildHidden(PictureSet pictureSet = null)
        {
            if(PostingPhotoManager.Instance.SocialMissingPhotos.Count>0)
            {
                LoadPicture(OnBuildHidden, pictureSet);
                return;
            }
            OnBuildHidden(pictureSet);
        }

        /// <summary>
        /// Runs directly, or after the missing photos have been loaded.
        /// </summary>
        private void OnBuildHidden(PictureSet pictureSet = null)
        {
            Debug.Log("PICTURESET NOT NULL IS "+(Content.SocialPictureSet!=null));
            // AvailableSize is read from Content.SocialPictureSet, not from the pictureSet
            // argument, which is only passed on to the base builder.
            if (Content.SocialPictureSet.AvailableSize > 0)
            {
                Debug.Log("GO IN BUILDER");
                SetCenterPictureByServerIndex();
                base.BuildHidden(pictureSet);
            }
            else
            {
                Debug.Log("HERE IS EMPTY");
                // An empty set sends the user to the store's shared section when that feature is
                // enabled, and to the community screen otherwise.
                if (FeatureManager.sharedInstance.IsShowSharedSection)
                    NavigationController.PushViewControllerPopUp(new StoreViewController(true));
                else
                    NavigationController.PushViewControllerPopUp(new CommunityViewController());
            }

        }

        public override void Build()
        {
            Build(Content.SocialPictureSet);
        }

        /// <summary>
        /// Null slots in Pictures are skipped, so each page corresponds to one non-null picture.
        /// The widget is made visible before repositioning, and unlocking pictures are marked
        /// afterwards.
        /// </summary>
        public override void Build(PictureSet pictureSet)
        {
            BuildedSet = pictureSet;
            SavedGamesLoader.Load();
		    
            for (int i = 0; i < pictureSet.Pictures.Length; i++)
            {
                if(pictureSet.Pictures[i] == null)
                    continue;
		        AddItem(pictureSet.Pictures[i]);
            }
            uiWidget.alpha = 1;
            Reposition();

            markUnlockingPictures();

        }
        
        protected override IMainPageItem SpawnItem()
        {
            return pagesPool.Spawn(grid.transform).GetComponent<SocialPageItem>();
        }

        /// <summary>
        /// Only pictures that no built item already shows are added. The check uses List.Contains,
        /// which compares with Equals.
        /// </summary>
        protected override void addLackPictures(PictureSet pictureSet)
        {
            var pageAllreadyCreated = buildedItems.Select(x => x.Picture).ToList();
		    foreach (var item in pictureSet.Pictures)
            {
                if (item != null)
                {
                    if (!pageAllreadyCreated.Contains(item))
		                AddItem(item);
                }
            }
        }
        protected override void changePicture(PictureSet pictureSet)
        {
            // j counts only non-null pictures. With Pictures [A, null, B], item 0 gets A and item
            // 1 gets B. buildedItems must hold at least as many items as there are non-null
            // pictures.
            int j = 0;
            for (int i = 0; i < pictureSet.Pictures.Length; i++)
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
            // Centering is blocked while the grid repositions, then allowed again and applied to
            // the last played picture.
            _isCenterOnPossible = false;
            yield return repositionUI();
            _isCenterOnPossible = true;
            centerOnLastPlayed();
            // If no last picture has been recorded (index -1), the currently selected item becomes
            // the last picture.
            if(_lastPageSafekeeper.LastPictureIndex==-1 && SelectedPageItem != null)
                _lastPageSafekeeper.SetLastPictureIndex(SelectedPageItem.Picture);
            OnBuilded(true);
        }

        public void DeletePageItem(IPageItem item, Action callback)
        {
            // An empty set returns here without invoking the callback.
            if (BuildedSet.AvailableSize == 0) return;
            if (PostingPhotoManager.Instance.LocalSocialInfo.isContainsPictureSetIndex(item.Picture.IndexInPictureSet))
            {
                // The server index is looked up through the picture-set index and then used to
                // drop the local social record.
                int deletedPictureServerIndex = PostingPhotoManager.Instance.LocalSocialInfo.GetServerIndex(item.Picture.IndexInPictureSet);
                PostingPhotoManager.Instance.LocalSocialInfo.DeleteInfoPhoto(deletedPictureServerIndex);
            }
            BuildedSet.UpdatePicturesAvailability();
            item.GameObject.SetActive(false);
            ((IPoolItem)item).Recycle();
            // The file name is taken before the picture is deleted from its set. It is then used
            // to remove every built item showing that file.
            string fileName = item.Picture.Filename;
            item.Picture.PictureSet.DeletePicture(item.Picture);
            buildedItems.RemoveAll(x => x.Picture.Filename == fileName);
            _lastPageSafekeeper.ClearLastPicture();
            item = null;
            Reposition();
            callback.CallActionIfNotNull();
        }

        /// <summary>
        /// Each of the three buttons pops the popup and reports a failed build through
        /// OnBuildedCallback. Yes also opens the store or community screen, chosen by the same
        /// feature flag as an empty set.
        /// </summary>
        private void ShowPopUpAboutMissingPictures()
        {
            var popUp = new PopUpYesNoViewController(LanguageManager.Instance.GetTextValue("Social_Add_Picture_Title"),
                                                     LanguageManager.Instance.GetTextValue("Social_Add_Picture_Msg"));
            popUp.onYesClick += () =>
            {
                                    NavigationController.PopViewController();
                                    OnBuildedCallback.CallActionIfNotNull(false);
                                if (FeatureManager.sharedInstance.IsShowSharedSection)
                                    NavigationController.PushViewControllerPopUp(new StoreViewController(true));
                                else
                                    NavigationController.PushViewControllerPopUp(new CommunityViewController());
                            };
            popUp.onNoClick += () =>
                                {
                                    NavigationController.PopViewController();
                                    OnBuildedCallback.CallActionIfNotNull(false);
                                };
            popUp.onExitClick += () =>
                                    {
                                        NavigationController.PopViewController();
                                        OnBuildedCallback.CallActionIfNotNull(false);
                                    };
            NavigationController.PushViewControllerPopUp(popUp);


        }


        /// <summary>
        /// A pending server index that is known locally is turned into its picture-set index, and
        /// the builder centers on that picture. The pending index is reset whenever one exists,
        /// matched or not, so it is used only once.
        /// </summary>
        private void SetCenterPictureByServerIndex()
        {
            if(GameState.IsServerIndexExist)
            {
                if (PostingPhotoManager.Instance.LocalSocialInfo.isContainsServerIndex(GameState.ServerIndex))
                {
                    int pictureSetIndex = PostingPhotoManager.Instance.LocalSocialInfo.ListInfoSharedPhoto[GameState.ServerIndex];
                    SetCenterPictureIndex(pictureSetIndex);
                }
                GameState.SetDefaultServerIndex();
            }
        }

        public void LoadPicture(Action<PictureSet> onLoaded, PictureSet set)
        {
            StandardPopUp.ShowLoadingOverlay();
            // When the creator finishes, the top view controller is popped and the original set is
            // passed on unchanged.
            args.socialPicturesCreator.LoadSocialPictureInServer( () =>
                                                                  {
                                                                      NavigationController.PopViewController();
                                                                      onLoaded.CallActionIfNotNull(set);
                                                                  });
        }

        public override void Rebuild(PictureSet pictureSet)
        {
            if (PostingPhotoManager.Instance.SocialMissingPhotos.Count > 0)
            {
                // The lambda ignores its argument and uses the captured pictureSet, which is the
                // same object passed to LoadPicture.
                LoadPicture(set =>
                {
                                 SetCenterPictureByServerIndex();
                                base.Rebuild(pictureSet);
                }, pictureSet);
                return;
            }
            SetCenterPictureByServerIndex();
            base.Rebuild(pictureSet);

        }

        public override void Dispose()
        {
            // The args reference is dropped before the base builder disposes its own state.
            args = null;
            base.Dispose();
        }
    }
}
