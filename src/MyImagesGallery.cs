/*
 * Manages the user's own images, stored as JPEGs under
 * persistentDataPath/Textures/Packages/MyImages with matching covers in a Covers subfolder. After
 * the Android permission is granted, an Android plugin opens the gallery or camera and writes into
 * files named after the first free index. CreateMyImagesPackage rebuilds Content.MyImages from the
 * files on disk. LoadMyImagesInServer downloads missing server photos, saves each one under a free
 * index and adds a picture for it. MyImagesTest fills given paths by copying prepackaged pictures
 * taken in turn from the first bundled set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

using Assets.Scripts.Shared;
using DLC;
using Game.UI;
using SmartLocalization;

public class MyImagesGallery
{
    public static bool IsNeedShowLastAdded;
    private const string imageExtension = ".jpg";
    private const string imageSearchPattern = "*.jpg";
    private string GALLERY_FOLDER;
    private string COVERS_FOLDER;
    private string GameObjectName;
    private Action _onFinishedSaveServerMyImages; 

    public MyImagesGallery(string GameObjectName = "")
    {
        this.GameObjectName = GameObjectName;
        GALLERY_FOLDER = FileUtils.CombinePath(Application.persistentDataPath, "Textures", "Packages", "MyImages");
        COVERS_FOLDER = Path.Combine(GALLERY_FOLDER, "Covers");
        // Directory.CreateDirectory also creates the missing parent gallery folder, so one call
        // prepares both folders.
        createDirectory(COVERS_FOLDER);
    }

    public static bool OpenGallery
    {
        // Reads the Java activity's static gallery state and, when it is true, rebuilds the My
        // Images package as a side effect before returning.
        get
        {
            bool isOpenCamera = false;
            using (var x = new AndroidJavaObject("com.gallery.myimagesgallery.MyImagesActivity"))
            {
                isOpenCamera = x.CallStatic<bool>("getOpenGalleryState");
                Debug.Log("OPEN GALLERY STATE = " + isOpenCamera);
            }
            if (isOpenCamera)
                new MyImagesGallery().CreateMyImagesPackage();
            return isOpenCamera;
        }
    }

    private static string MyImagesFilePath(int freeIndex)
    {
        // File numbers are one-based while free indices are zero-based: index 0 gives
        // "MyImages_1.jpg".
        return "MyImages_" + (freeIndex + 1) + imageExtension;
    }

    public void OnOpenImageGalleryButton(PictureSet set)
    {
        // The image picker opens only from the granted-permission callback; no callback is
        // supplied for denial.
        Utils.PermissionListener.RequestAndroidPermission(Utils.PermissionListener.ANDROID_PERMISSION_TYPES.EXTERNAL_STORAGE_PERMISSION,
            () => openImagePicker(false,set),
            null);
    }

    public void OnOpenCameraButton(PictureSet set)
    {
        Utils.PermissionListener.RequestAndroidPermission(Utils.PermissionListener.ANDROID_PERMISSION_TYPES.CAMERA_PERMISSION,
            () => openImagePicker(true,set),
            null);
    }

    private void openImagePicker(bool isCameraModeChosen, PictureSet set)
    {
        // The name is chosen before the plugin starts, so the image and its cover get the same
        // file name in the two folders.
        var imageName = MyImagesFilePath(getFreeIndex());
        var MyImagesPluginClass = new AndroidJavaObject("com.gallery.myimagesgallery.MyImagesGallery",
            GameObjectName,
            Path.Combine(GALLERY_FOLDER, imageName),
            Path.Combine(COVERS_FOLDER, imageName));
        MyImagesPluginClass.Call("startActivity", AndroidActivity.getCurrentActivity(), isCameraModeChosen);
    }

    public PictureSet CreateMyImagesPackage()
    {
        var packageAlias = "MyImages";

        createMyImagesPictureSet(packageAlias);

        var pictureSetPath = FileUtils.CombinePath(Application.persistentDataPath, "Textures", "Packages", packageAlias);
        
        if (Directory.Exists(pictureSetPath))
        {
            // Lists every .jpg in the same folder as GALLERY_FOLDER, then turns each file name
            // into its number.
            var images = new List<string>(Directory.GetFiles(pictureSetPath, "*.jpg"));
            var indexes = indexesFromNames(removePaths(images));

            for (var i = 0; i < indexes.Count;i++)
            {
                // For files MyImages_1.jpg, MyImages_3.jpg and photo.jpg, the indexes are [1, 3,
                // -1]. Shifted to zero-based they become [0, 2, -2], so with no MyImages pictures
                // in content, getFreeIndex returns 1 and photo.jpg is assigned number 2.
                if (indexes[i] == -1)
                {
                    indexes[i] = getFreeIndex(indexes.Select(x => x - 1).ToList()) + 1;
                }
                // Number n becomes picture index n - 1 inside createNewPicture, dated with the
                // file's creation time.
                addPicture(createNewPicture(packageAlias, indexes[i], FileUtils.GetCreationDateTime(images[i])));
            }
        }

        Content.MyImages.Status = PictureSetStatus.AVAILABLE;

        return Content.MyImages;
    }


    private List<int> indexesFromNames(List<string> images)
    {
        var indexes = new List<int>();
        for (int j = 0; j < images.Count; j++)
        {
            indexes.Add(getIndexFromName(images[j]));
        }
        return indexes;
    }

    private int getIndexFromName(string name)
    {
        // Any conversion failure, such as a non-numeric name or overflow, yields -1, which
        // CreateMyImagesPackage treats as "needs a free index".
        try { return Convert.ToInt32(name); }
        catch (Exception) { return -1; }
    }


    /// <summary>
    /// Scans upward from 0 and returns the first index that has no MyImages picture in Content and
    /// is not in the list. For example, if content holds index 0 and the list is [1], it returns 2.
    /// </summary>
    private static int getFreeIndex(List<int> indexes = null)
    {
        var currentIndex = -1;
        var freeIndex = -1;
        do
        {
            currentIndex++;
            if (Content.GetPictureByAliasAndIndex("MyImages", currentIndex) == null
                 && !indexes.IsContains(currentIndex))
                freeIndex = currentIndex;
        } while (freeIndex == -1);
        return freeIndex;
    }

    private List<string> removePaths(List<string> picturesList)
    {
        // Works on a copy, so the caller's path list is left unchanged.
        var result = new List<string>(picturesList);
        for (int j = 0; j < result.Count; j++)
        {
            var path = result[j];
            // The last "MyImages" occurrence is the start of the file name:
            // ".../MyImages/MyImages_3.jpg" becomes "MyImages_3.jpg", then "MyImages_3", then "3".
            // A file such as photo.jpg matches the folder name instead and ends as a non-numeric
            // string.
            var mark = path.LastIndexOf("MyImages");
            var pathCutFrom = path.Substring(mark, path.Length - mark);
            var withoutDigit = pathCutFrom.Replace(imageExtension, String.Empty);
            var finalName = withoutDigit.Replace("MyImages_", String.Empty);
            result[j] = finalName;
        }
        return result;
    }

    private void createMyImagesPictureSet(string packageAlias)
    {
        // The set is created only once; later calls reuse the existing set and add pictures to it.
        if (Content.MyImages == null)
            Content.MyImages = new PictureSet(packageAlias, PictureSetType.MY_IMAGES);
    }

    public Picture CreateNewPicture()
    {
        // Adds one here because createNewPicture subtracts one: free index 2 passes 3 and yields
        // picture index 2.
        return createNewPicture("MyImages", getFreeIndex() + 1, DateTime.Now);
    }

    private Picture createNewPicture(string packageAlias, int imgIndex)
    {
        // imgIndex is one-based, like the file numbers; the picture is stored with the zero-based
        // index.
        return new Picture(packageAlias, imgIndex - 1, string.Empty, Content.SinglePictureCost);
    }

    private Picture createNewPicture(string packageAlias, int imgIndex, DateTime creationDateTime)
    {
        var pic = createNewPicture(packageAlias, imgIndex);
        pic.DateCreation = creationDateTime;
        return pic;
    }

    private void addPicture(Picture img)
    {
        Content.MyImages.AddPicture(img);
    }

    private void createDirectory(string path)
    {
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
    }

    public void LoadMyImagesInServer(Action onFinishedSaveServerMyImages)
    {
        // The callback is stored because it runs only in OnAllServerImagesReceived, after every
        // download has been handled.
        _onFinishedSaveServerMyImages = onFinishedSaveServerMyImages;
        PostingPhotoManager.Instance.LoadMissingPhotos(OnServerMyImageReceived, OnAllServerImagesReceived, true);
    }

    private void OnServerMyImageReceived(ServerMyImagesTextures img)
    {
        var imageName = String.Empty;
        var freeIndex = -1;
        // CreateNewPicture below calls getFreeIndex again before the picture is added, so it finds
        // the same index. For example, free index 4 saves MyImages_5.jpg and creates picture index
        // 4.
        freeIndex = getFreeIndex();
        imageName = MyImagesFilePath(freeIndex);

        FileUtils.SaveTexture(img.BaseTexture, FileUtils.CombinePath(GALLERY_FOLDER, imageName));
        FileUtils.SaveTexture(img.Cover, FileUtils.CombinePath(COVERS_FOLDER, imageName));
        var picture = CreateNewPicture();
        picture.IsStrictlyFree = true;
        // Links the server photo ID to the local picture index.
        PostingPhotoManager.Instance.LocalMyInfo.AddInfoPhoto(img.ServerID, picture.IndexInPictureSet);
        Content.MyImages.AddPicture(picture);
        // Availability is refreshed after adding, so the new picture's state reflects the updated
        // set.
        Content.MyImages.UpdatePicturesAvailability();
    }

    private void OnAllServerImagesReceived(bool isOk)
    {
        // The sync manager is disposed before the stored completion callback runs.
        PostingPhotoManager.Instance.DisposeSyncMyImageManager();
        _onFinishedSaveServerMyImages.CallActionIfNotNull();
    }
}

/// <summary>
/// Fills the given image and cover paths by copying prepackaged pictures from the first bundled
/// set. The bundled content is parsed once, on the first call, when precompiledContent is still
/// empty.
/// </summary>
internal static class MyImagesTest
{
    private static DLC.Content precompiledContent = new DLC.Content();
    private static NavigationList<Picture> _picList;

    public static void CreateNewPicture(string fileName, string coverFileName)
    {
        if (precompiledContent.isEmpty)
        {
            var textFile = Resources.Load<TextAsset>(URLManager.StartingSetsConfigPath);
            precompiledContent = DLC.Marshalling.ContentStoreParser.Parse(textFile.text, precompiledContent);
            // Only the first picture set in the parsed content is used; First throws if the
            // content has no sets.
            _picList = new NavigationList<Picture>(precompiledContent.PictureSets.Values.First().Pictures.ToList());
        }

        var pict = getNextPicture(); 
        copyFileContents(URLManager.GetPrepackagedPicturePath(pict, false, false), fileName);
        copyFileContents(URLManager.GetPrepackagedPicturePath(pict, true, false), coverFileName);
    }

    private static Picture getNextPicture()
    {
        return _picList.MoveNextCircular;
    }

    private static void copyFileContents(string from, string to)
    {
        // An existing destination is left as it is; otherwise its folder is created and the bytes
        // are copied.
        if (File.Exists(to))
            return;

        FileUtils.CreateDirectory(Path.GetDirectoryName(to));
        File.WriteAllBytes(to, File.ReadAllBytes(from));
    }
}
