/*
 * Picks a random unbought, non-free picture from paid picture sets to feature on a tile, loads its
 * cover, and hides a loading indicator once the texture is ready. Init first asks
 * GetRandomFeatureImage, which draws only from the "new" store section and shows the ribbon. If
 * that finds nothing, it falls back to GetRandomImage, which draws from all picture sets and hides
 * the ribbon. initCover uses the local cover file when it exists; otherwise it downloads it to
 * that path and loads it afterwards. LoadTexture hands the file to LocalTextureLoader, and
 * LocalTextureLoaded then turns the indicator off.
 */
using DLC;
using DLC.Downloader;
using System;
using UnityEngine;
using Assets.Scripts.Shared;
using Game.UI.PictureSetBuilder;
using System.IO;
using System.Collections.Generic;
using System.Linq;


public class FeatureImageItem : CustomPackageItem, IHaveTexture
{
    [SerializeField] private UITexture _packageTexture = null;
    [SerializeField] private GameObject loading = null;
    [SerializeField] private GameObject ribbon = null;
    /// <summary>
    /// Always reports true; the private setter discards any value.
    /// </summary>
    public bool IsVisible { get { return true; } private set { } }


    /// <summary>
    /// Null until Init has found a picture, since pictureSet is only assigned there.
    /// </summary>
    public PictureSet FeaturePictureSet
    {
        get
        {
            return pictureSet;
        }
    }
    
   

    public void Init()
    {
        Picture image = GetRandomFeatureImage();

        if(image != null)
        {
            pictureSet = image.PictureSet;
            initCover(_packageTexture, image.CoverPath, image.ExternalCoverPath);

            ribbon.SetActive(true);
        }
        else
        {
            image = GetRandomImage();
            if (image == null)
            {
                // With no eligible picture anywhere, the tile keeps its previous set, cover and
                // ribbon state.
                return;
            }
            pictureSet = image.PictureSet;
            initCover(_packageTexture, image.CoverPath, image.ExternalCoverPath);

            ribbon.SetActive(false);
        }

    }

    public static Picture GetRandomImage()
    {
        List<PictureSet> packages = Content.Instance.PictureSets.Values.ToList().FindAll(ps => !ps.IsMyImages && !ps.IsImageOfTheDay && !ps.isSpecialEventPackage && ps.IsPaid);
        List<Picture> images = packages.SelectMany(ps => ps.Pictures).ToList().FindAll(p => !p.IsBought() && !p.IsFree);
        // Random.Range with ints excludes the upper bound, so 3 images give an index of 0 to 2. An
        // empty list gives Range(0,0), which returns 0, so the check below returns null.
        int imageIndex = UnityEngine.Random.Range(0, images.Count);
        return imageIndex < images.Count ? images[imageIndex] : null;
    }

    public Picture GetRandomFeatureImage()
    {
        // Only sets that are paid and whose Availability is false qualify; my-images,
        // image-of-the-day and special-event sets are excluded.
        List<PictureSet> packages = Content.Instance.StoreSections["new"].PictureSets.FindAll(ps => !ps.IsMyImages && !ps.IsImageOfTheDay && !ps.isSpecialEventPackage && ps.IsPaid && !ps.Availability);

        // Drops every set in which at least one picture is already bought. The i-- keeps the
        // element that shifts into slot i from being skipped.
        for(int i = 0; i < packages.Count; i++)
        {
            bool pertlyBought = false;
            foreach (Picture pic in packages[i].Pictures)
            {
                if(pic.IsBought())
                {
                    pertlyBought = true;
                    break;
                }
            }
            if (pertlyBought)
            {
                packages.Remove(packages[i]);
                i--;
            }
        }

        List<Picture> images = packages.SelectMany(ps => ps.Pictures).ToList().FindAll(p => !p.IsBought() && !p.IsFree);
        int imageIndex = UnityEngine.Random.Range(0, images.Count);
        return imageIndex < images.Count ? images[imageIndex] : null;
    }

    private void initCover(UITexture texture, string texturePath, string externalTexturePath)
    {
        if (File.Exists(texturePath))
        {
            LoadTexture(texture, texturePath);
        }
        else
        {
            // Only a successful download loads the texture; a failed one leaves the loading
            // indicator visible.
            MonoDownloader.Instance.StartDownload(externalTexturePath, texturePath, (DownloaderTask task) => 
            {
                if (task.IsSuccesfull)
                {
                    LoadTexture(texture, texturePath);
                }
            });
        }
    }

    private void LoadTexture(UITexture texture, string texturePath)
    {
        // Unity's overloaded null check on this skips items destroyed while the download was
        // running.
        if (this != null && texture != null && File.Exists(texturePath))
        {
            LocalTextureLoader.RequestTexture(this, texturePath, texture);
        }
    }

    /// <summary>
    /// Clicking this tile does nothing.
    /// </summary>
    protected override void onPackageClick(GameObject go)
    {
        
    }

    /// <summary>
    /// The victims list is ignored; only the loading indicator is hidden.
    /// </summary>
    public void LocalTextureLoaded(List<UITexture> victims)
    {
        if(this != null && loading != null)
        {
            loading.SetActive(false);
        }
    }
}
