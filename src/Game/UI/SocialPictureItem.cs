/*
 * One tile of the public photo feed. Init sets the like count, asks CommentsManager for the
 * comment count, loads the cover from disk or downloads it first, starts the avatar load, and
 * wires the tile and profile-button clicks. When the cover is ready, LocalTextureLoader calls
 * LocalTextureLoaded, which hides the loading indicator. Dispose detaches the handlers, releases
 * the texture and destroys the tile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Shared;
using DLC.Downloader;
using UnityEngine;

namespace Game.UI
{

	/*
	 * This class is responsible for showing a photo that was downloaded from social source. 
	 * He monitors to local loaded texture and shows it.
	 * Also consist some additional info: amount of likes and comments. and some helpfull stuff to load avatar from
	 * social source and show it in the bottom left corner of the item.
	 */
    public class SocialPictureItem : MonoBehaviour, IHaveTexture, IDisposable, IComparableByCreationDate
    {
        public GameObject loading;
        public UITexture packageTexture;
        public AvatarLoader AvatarLoader;
        public GameObject btnOpenProfile;
        public UILabel CountComments;
        public UILabel CountLikes;


		[SerializeField]
		private TextureLoader.CoverLoader _coverLoader;
        private bool _textureLoaded;
        private PostedPhoto _photo;
        /// <summary>
        /// Set by the owning section; it receives this tile's texture and photo.
        /// </summary>
        private Action<UITexture,PostedPhoto> onPhotoClick;

		public DateTime CreationDateTime { get { return _photo.DateCreated; }}
		
		public void Init(PostedPhoto photo, Action<UITexture,PostedPhoto> onPhotoClick)
		{
			
			_photo = photo;
			loadPhotoLike();
			this.onPhotoClick = onPhotoClick;
			// The comment count arrives later; until then the label keeps its prefab text.
			CommentsManager.Instance.GetCommentsList(_photo.Id, OnReceivedComments);
			initCover(); 
			AvatarLoader.Load(photo);
			
            // Assigning replaces any earlier handler instead of adding one, so calling Init again
            // does not double the clicks.
            UIEventListener.Get(gameObject).onClick = onPackageClick;
            UIEventListener.Get(btnOpenProfile).onClick = onProfileClick;
		}

        private void loadPhotoLike()
        {
            CountLikes.text = _photo.Likes.ToString();
        }

		private void OnReceivedComments (bool isOk, List<Comment> listComments)
		{
            // A destroyed component compares equal to null in Unity, so a reply that arrives after
            // Dispose is dropped.
            if (this == null) return;

            if (isOk)
			{
                CountComments.text = listComments.Count.ToString();
			}
		}

        private void onProfileClick(GameObject go)
        {
            CommunityProfileManager.Instance.OpenUserProfile(_photo);
        }

        private void onPackageClick(GameObject go)
        {
            if (onPhotoClick != null)
                onPhotoClick(packageTexture,_photo);
        }

        public void UpdateCover() {
            // Skipped once Dispose has cleared packageTexture.
            if (this != null && packageTexture != null)
                LocalTextureLoader.RequestTexture(this, _photo.LocalPathCover, packageTexture);
        }

        private void initCover()
        {
            if (File.Exists(_photo.LocalPathCover))
            {
                UpdateCover();
            }
            else
            {
                // A failed download never calls UpdateCover, so the loading indicator stays
                // visible.
                MonoDownloader.Instance.StartDownload(_photo.ExternalPathCover, _photo.LocalPathCover, task =>
                    {
                        if (task.IsSuccesfull && _photo != null)
                            UpdateCover();
                    });
            }
        }

        public void Dispose()
        {
            AvatarLoader.Dispose();
            UIEventListener.Get(gameObject).onClick = null;
            UIEventListener.Get(btnOpenProfile).onClick = null;
            onPhotoClick = null;
            // The texture is removed from its panel and destroyed only if its name is empty, which
            // marks a runtime texture. A named texture is detached but kept.
            if (packageTexture != null && packageTexture.mainTexture != null)
            {
                packageTexture.RemoveFromPanel();
                if(string.IsNullOrEmpty(packageTexture.mainTexture.name))
                    Destroy(packageTexture.mainTexture);
                packageTexture.mainTexture = null;
            }
            
            packageTexture = null;
            NGUITools.Destroy(gameObject);
        }

		/// <summary>
		/// The victims list is not checked; any call marks the cover as loaded.
		/// </summary>
		public void LocalTextureLoaded(List<UITexture> victims)
		{
			if(this!=null && loading != null)
			{
				loading.SetActive(false);
			}
			_textureLoaded = true;
		}
		public bool IsTextureLoaded { get { return _textureLoaded; } }
		public bool IsVisible { get { return _coverLoader.Visible; } }
    }
}
