/*
 * One block of photo tiles in the social feed. Init(items) creates a SocialPictureItem under this
 * object's UIGrid for each posted photo, and the grid sorts them with a reverse creation-time
 * comparison. A click on any tile opens InfoSharingPhotoViewController with that tile's texture
 * and photo. Reposition only yields two end-of-frame waits and does no layout itself, and Dispose
 * disposes every tile and then destroys the section.
 */
using Assets.Scripts.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.UI
{
    /// <summary>
    /// This class holds the logic of social content representation inside of the game.
    /// He is owned by SocialPictureBuilder (page builder) and represents the section which will manage content of type (News, Friends photo, Your Gallery) etc.
    /// Responsible of heigh size, positioning 
    /// </summary>
    public class SocialSectionHolder : MonoBehaviour, IStoreSocialPhotoSection
    {
        private UIGrid _packageGrid;
        private List<SocialPictureItem> _buildedPhotos;

        [HideInInspector]
        public bool Ready;

      
        private GameObject _catchedGameObject;
        

        /// <summary>
        /// Does nothing. SocialPictureBuilder calls the overload that takes photos.
        /// </summary>
        public void Init()
        {
        }

        public void Init(Dictionary<int, PostedPhoto> items)
        {
            _catchedGameObject = gameObject;
            _packageGrid = GetComponent<UIGrid>();


            // Tile order comes from this custom sort, not from the dictionary's enumeration order.
            _packageGrid.onCustomSort = SortingComparison.SortByCreationPictureSetTimeReverse;
            _buildedPhotos = new List<SocialPictureItem>();
            createSectionItems(_catchedGameObject, items);
        }
        
        private void createSectionItems(GameObject holder,Dictionary<int, PostedPhoto> items)
        {
            // The dictionary keys are ignored; only the photos are used.
            foreach (KeyValuePair<int,PostedPhoto> photo in items)
            {
                GameObject go = NGUITools.AddChild(_packageGrid.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.STORE_SOCIAL_PHOTO_ITEM));
                SocialPictureItem photoItem = go.GetComponent<SocialPictureItem>();
                photoItem.Init(photo.Value, onPhotoClick);
                _buildedPhotos.Add(photoItem);
            }
        }

        private void onPhotoClick(UITexture photoTexture, PostedPhoto postedPhoto)
        {
            NavigationController.PushViewControllerPopUp(new InfoSharingPhotoViewController(photoTexture, postedPhoto));
        }

        public IEnumerator Reposition()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }

        
        /// <summary>
        /// The sort callback is detached and coroutines and invokes are cancelled before the tiles
        /// are destroyed. The section object is destroyed last.
        /// </summary>
        public void Dispose()
        {
            _packageGrid.onCustomSort = null;
            StopAllCoroutines();
            CancelInvoke();
            foreach (SocialPictureItem photoItem in _buildedPhotos)
            {
                photoItem.Dispose();
            }
            _buildedPhotos.Clear();
            Destroy(gameObject);

        }
    }

}
