/*
 * Builds the "SocialPictures" picture set from the .jpg files in the social picture folder and
 * adds pictures received from the server. The constructor resolves both folders and builds the set
 * immediately. A file named SocialPictures_N.jpg becomes the picture with index N-1. Pictures
 * recorded in LocalSocialInfo get a per-server-index ID and trading item.
 * LoadSocialPictureInServer stores a callback and starts PostingPhotoManager, which calls
 * OnServerMyImageReceived for each image and OnAllServerImagesReceived at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Shared.Engine;
using DLC;
using Utils;

public class SocialPicturesCreator
{
    public bool IsNeedShowLastPicture;

    private const string imageExtension = ".jpg";
    private const string imageSearchPattern = "*.jpg";
    private const string socialItemPurchaseName = "social_pictureset";

    private string _folderPictures;
    private string _folderCovers;
    private Action _onFinishedSaveServerMyImages;

    public SocialPicturesCreator()
    {
        _folderPictures = URLManager.SocialPictureFolderPath();
        _folderCovers = URLManager.SocialPictureCoverFolderPath();
        CreateSocialPictureSet();
    }

    public void CreateSocialPictureSet()
    {
        // Content.SocialPictureSet is replaced with a new empty set on every call, then refilled
        // from disk.
        createMyImagesPictureSet("SocialPictures");

        // images and indexes are parallel lists: indexes[i] is the number parsed from images[i].
        var images = new List<string>(Directory.GetFiles(_folderPictures, imageSearchPattern));
        List<int> indexes = indexesFromNames(removePaths(images));

        for (int i = 0; i < indexes.Count; i++)
        {
            // A non-numeric name parses to -1 and gets the next free file number. That number is
            // written back into indexes, so later lookups see it as taken.
            if (indexes[i] == -1)
            {
                indexes[i] = getFreeIndex(indexes) + 1;
            }
            // createNewPicture subtracts one. A file number of 3 gives the picture index 2.
            var picture = createNewPicture("SocialPictures", indexes[i], FileUtils.GetCreationDateTime(images[i]));
            if (PostingPhotoManager.Instance.LocalSocialInfo.isContainsPictureSetIndex(picture.IndexInPictureSet))
            {
                int serverIndex = PostingPhotoManager.Instance.LocalSocialInfo.GetServerIndex(picture.IndexInPictureSet);
                picture.SetSingleID(Content.SocialPictureSet._itemID, serverIndex);
                createTradingItem(serverIndex);
            }
            addPicture(picture);
        }

        refreshMarket();
    }

    private void createMyImagesPictureSet(string packageAlias)
    {
        Content.SocialPictureSet = new PictureSet(packageAlias, PictureSetType.SOCIAL)
                                        {
                                            Name = packageAlias,
                                            Alias = packageAlias
                                        };

        Content.SocialPictureSet.LocalizationNameId = "Social_PictureSet";
        // The enforced item ID is what createTradingItem and SetSingleID use as a prefix for
        // per-picture items.
        Content.SocialPictureSet.EnforceItemID(socialItemPurchaseName);

        var tItem = new TradingItem();
        tItem.ItemID = tItem.ProductID = socialItemPurchaseName;
        tItem.Version = Content.SocialPictureSet.Version;
        tItem.VirtualCost = 1920;
        
        Content.Instance.AddTradingItemToInstance(tItem);
        ContentLoader.Save ();
    }

    private List<int> indexesFromNames(List<string> images)
    {
        List<int> indexes = new List<int>();
	    for (int i = 0; i < images.Count; i++)
	    {
	        indexes.Add(getIndexFromName(images[i]));
	    }
	    return indexes;
    }

    private int getIndexFromName(string name)
    {
        try
        {
            // Convert.ToInt32 throws on text that is not a number or does not fit an int. Both
            // cases return -1.
            return Convert.ToInt32(name);
        }
        catch (Exception)
        {
            return -1;
        }
    }

    /// <summary>
    /// Returns the smallest index, starting at 0, that has no picture in SocialPictures and whose
    /// file number (index + 1) is not in indexes. For example, with pictures at indexes 0 and 1 and
    /// no listed numbers, it returns 2, and callers use file number 3.
    /// </summary>
    private static int getFreeIndex(List<int> indexes = null)
    {
        int counter = -1, result = -1;
        do
        {
            counter++;
            if (Content.GetPictureByAliasAndIndex("SocialPictures", counter) == null && !indexes.IsContains(counter + 1))
                result = counter;
           
        } while (result == -1);

        return result;
    }

    /// <summary>
    /// Each path is cut from its last "SocialPictures" occurrence, then ".jpg" and the
    /// "SocialPictures_" prefix are removed. For example, ".../SocialPictures_7.jpg" becomes "7".
    /// If a path has no "SocialPictures", LastIndexOf returns -1 and Substring throws.
    /// </summary>
    private List<string> removePaths(List<string> picturesList)
    {
        var result = new List<string>(picturesList);
        for (int i = 0; i < result.Count; i++)
        {
            string elem = result[i];
            int cuttingPos = elem.LastIndexOf("SocialPictures");
            string shortenString = elem.Substring(cuttingPos, elem.Length - cuttingPos);
            string noExtempionString = shortenString.Replace(imageExtension, string.Empty);
            string normolizedString = noExtempionString.Replace("SocialPictures_", string.Empty);
            result[i] = normolizedString;
        }
        return result;
    }

    public Picture CreateNewPicture()
    {
        // Called without indexes, so only pictures already in the set count as taken.
        return createNewPicture("SocialPictures", getFreeIndex() + 1, DateTime.Now);
    }

    private Picture createNewPicture(string packageAlias, int imgIndex)
    {
        return new Picture(packageAlias, imgIndex - 1, string.Empty, Content.SinglePictureCost);
    }

    private Picture createNewPicture(string packageAlias, int imgIndex, DateTime creationDateTime)
    {
        var picture = createNewPicture(packageAlias, imgIndex);
        picture.DateCreation = creationDateTime;
        return picture;
    }

    private void addPicture(Picture img)
    {
        Content.SocialPictureSet.AddPicture(img);
    }

    public void LoadSocialPictureInServer(Action onFinishedSaveServerMyImages)
    {
        _onFinishedSaveServerMyImages = onFinishedSaveServerMyImages;
        PostingPhotoManager.Instance.LoadMissingPhotos(OnServerMyImageReceived,OnAllServerImagesReceived, false);
    }

    private void OnServerMyImageReceived(ServerMyImagesTextures img)
    {
        string fileName;
        int freeIndex = -1;

        freeIndex = getFreeIndex();
        // A freeIndex of 3 saves the picture and the cover as SocialPictures_4.jpg in their two
        // folders.
        fileName = MyImagesFilePath(freeIndex);
        FileUtils.SaveTexture(img.BaseTexture, FileUtils.CombinePath(_folderPictures, fileName));
        FileUtils.SaveTexture(img.Cover, FileUtils.CombinePath(_folderCovers, fileName));

        // The picture has not been added yet, so getFreeIndex returns the same free slot. The new
        // picture's index therefore matches the saved file.
        var pic = CreateNewPicture();
        pic.IsStrictlyFree = true;
        // The server ID is mapped to the picture-set index. DeletePageItem and
        // CreateSocialPictureSet use this mapping later.
        PostingPhotoManager.Instance.LocalSocialInfo.AddInfoPhoto(img.ServerID, pic.IndexInPictureSet);
	    pic.SetSingleID(socialItemPurchaseName, img.ServerID);
        Content.SocialPictureSet.AddPicture(pic);

        Content.SocialPictureSet.UpdatePicturesAvailability();

        createTradingItem(img.ServerID);

        refreshMarket();

    }

    private void createTradingItem(int index)
    {
        var tItem = new TradingItem();
        // The ID is the set's item ID plus "_" and the index. For index 12 it becomes that ID
        // followed by "_12". It is sold once for virtual currency at the single picture cost and
        // is saved straight away.
        tItem.ItemID = tItem.ProductID = Content.SocialPictureSet._itemID + string.Format("_{0}", index);
        tItem.Version = Content.SocialPictureSet.Version;
        tItem.VirtualCost = Content.SinglePictureCost;
        tItem.PurchaseType = TIPurchaseType.VIRTUAL_CURRENCY;
        tItem.UsageType = TIUsageType.SINGLE;
        Content.Instance.AddTradingItemToInstance(tItem);
        ContentLoader.Save ();
    }


    private void refreshMarket()
    {
    }

    private void OnAllServerImagesReceived(bool isOk)
    {
        // The sync manager is disposed, and the stored callback runs, whether or not isOk is true.
        PostingPhotoManager.Instance.DisposeSyncMyImageManager();
        _onFinishedSaveServerMyImages.CallActionIfNotNull();
    }

    private static string MyImagesFilePath(int freeIndex)
    {
        // A freeIndex of 0 gives "SocialPictures_1.jpg", keeping file numbers one higher than
        // picture indexes.
        return "SocialPictures_" + (freeIndex + 1) + imageExtension;
    }
}
