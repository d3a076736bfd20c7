/*
 * Shows a picture set's cover in the downloading packages view, along with a blurred copy. Init
 * stores the set, finds the child CoverLoader and starts initCover, which uses the local cover
 * file or downloads it first. LocalTextureLoader loads the file into packageTexture and then calls
 * LocalTextureLoaded, which hides the loading label and copies the texture to the blur layer.
 * Textures replaced by ChangePicture are queued and destroyed only in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DLC.Downloader;
using UnityEngine;

namespace Game.UI
{
    public class CoverDownloadingPackagesItem : MonoBehaviour, IHaveTexture
    {
        public GameObject labelLoading;
        public UITexture packageTexture;
        public UITexture BlurTexture;

        List<Texture> cachedTextures = null;

        DLC.PictureSet pictureSet = null;
        TextureLoader.CoverLoader coverLoader = null;

        bool _textureLoaded = false;

        public void Init(DLC.PictureSet picture)
        {
            pictureSet = picture;
            coverLoader = GetComponentInChildren<TextureLoader.CoverLoader>();

            // The list survives repeated Init calls from ChangePicture. Dispose sets it to null,
            // and the next Init creates it again.
            if (cachedTextures == null)
            {
                cachedTextures = new List<Texture>();
            }

            initCover();
        }

        private void initCover()
        {
            // A cached file is reused unless the set is flagged for a cover update. A successful
            // download clears that flag so later calls use the file.
            if (File.Exists(pictureSet.CoverPath) && !pictureSet.UpdateCover)
            {
                UpdateCover();
            }
            else
            {
                MonoDownloader.Instance.StartDownload(pictureSet.ExternalCoverPath, pictureSet.CoverPath, (task) =>
                {
                    if (task.IsSuccesfull)
                    {
                        pictureSet.UpdateCover = false;
                        UpdateCover();
                    }
                });
            }
        }

        public void UpdateCover()
        {
            if (this != null && pictureSet != null && packageTexture != null)
            {
                LocalTextureLoader.RequestTexture(this, pictureSet.CoverPath, packageTexture);
            }
        }

        public void LocalTextureLoaded(List<UITexture> victims)
        {
            if (this != null && labelLoading != null)
            {
                labelLoading.SetActive(false);
            }

            BlurTexture.mainTexture = packageTexture.mainTexture;

            _textureLoaded = true;
        }

        public bool IsTextureLoaded
        {
            get { return _textureLoaded; }
        }

        public bool IsVisible
        {
            // Visibility comes from the child CoverLoader, so Init must have run before this is
            // read.
            get { return coverLoader.Visible; }
        }

        public void ChangePicture(DLC.PictureSet picture)
        {
            //HACK: deleting textures that are being loaded only on destroy to prevent fucking with cache
            if (packageTexture.mainTexture != null && String.IsNullOrEmpty(packageTexture.mainTexture.name))
            {
                cachedTextures.Add(packageTexture.mainTexture);
            }

            Init(picture);
        }

        public void Dispose()
        {
            if (packageTexture != null && packageTexture.mainTexture != null)
            {
                if (String.IsNullOrEmpty(packageTexture.mainTexture.name))
                {
                    NGUITools.Destroy(packageTexture.mainTexture);
                }

                // After LocalTextureLoaded the blur texture is the same object as packageTexture.
                // It is therefore destroyed only when it differs, and only when unnamed like the
                // main one.
                if (BlurTexture.mainTexture != null && BlurTexture.mainTexture != packageTexture.mainTexture && String.IsNullOrEmpty(BlurTexture.mainTexture.name))
                {
                    NGUITools.Destroy(BlurTexture.mainTexture);
                }

                BlurTexture.mainTexture = null;
                packageTexture.mainTexture = null;
            }

            foreach (var texture in cachedTextures)
            {
                NGUITools.Destroy(texture);
            }
            cachedTextures.Clear();
            cachedTextures = null;
        }
    }
}
