/*
 * Holds the downloadable catalog as one shared instance: picture sets, store items, offers,
 * banners, backgrounds, tracks, networks and localization, each in a serializable dictionary keyed
 * by its own id. Instance triggers ContentLoader.Load when it is null and then returns whatever
 * _instance holds. Every Add…ToInstance method uses the same merge rule: it inserts under a new
 * key, or else hands the incoming object to the existing entry's Update. Static getters check for
 * a null instance and an empty key and return null or an empty result instead of throwing.
 * Picture-set lookups fall back to a few static special sets that are not stored in the
 * dictionary.
 */
using Assets.Scripts.Shared;
using DLC.Downloader;
using DLC.Localization;
using DLC.Scam;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace DLC
{
    public class Content
    {
        private static Content _instance;

        [XmlIgnore]
        public const string StartedAlias = "Started";
        [XmlIgnore]
        public const string CompletedAlias = "Completed";
        [XmlIgnore]
        public const string MyImagesAlias = "MyImages";
        [XmlIgnore]
        public const string SocialPictureSetAlias = "SocialPictures";

        /// <summary>
        /// A public instance field, so it is written with the rest of the XML.
        /// </summary>
        public bool AppVersionDeprecated = false;

        /// <summary>
        /// These special sets live outside PictureSets; GetPictureSet checks them by alias after
        /// the dictionary lookup fails.
        /// </summary>
        [XmlIgnore]
        public static PictureSet Started;
        [XmlIgnore]
        public static PictureSet Completed;
        [XmlIgnore]
        public static PictureSet DownloadedPackage;
        [XmlIgnore]
        public static PictureSet MyImages;
        [XmlIgnore]
        public static PictureSet SocialPictureSet;

        [XmlIgnore]
        public static List<int> orderBanner = new List<int>();

        [XmlIgnore]
        private static int _currentIndexBanner = 0;
        [XmlIgnore]
        public static int CurrentIndexBanner
        {
            get { return _currentIndexBanner; }
            // Wraps to 0 when the value reaches the banner count. With 3 banners, setting 3 stores
            // 0 and setting 2 stores 2. With no banners, any non-negative value becomes 0.
            // Negative values are stored unchanged.
            set { _currentIndexBanner = value>=orderBanner.Count ? 0 : value; }
        }
        
        private static int _singlePictureCost;
        /// <summary>
        /// The cost is static, so it is not part of the serialized content. It can only be changed
        /// through SetSinglePictureCost.
        /// </summary>
        public static int SinglePictureCost
        {
            get { return _singlePictureCost; }
            private set { _singlePictureCost = value; }
        }

        public static void SetSinglePictureCost(int cost)
        {
            SinglePictureCost = cost;
        }

        [XmlIgnore]
        public static List<StoreSection> precompiledStoreSectionStorage;

        /// <summary>
        /// Each dictionary is keyed by the item's own id field, and that field is the key the
        /// matching Add…ToInstance method checks.
        /// </summary>
        public SerializableDictionary<string, TradingItem> TradingItems = new SerializableDictionary<string, TradingItem>();
        public SerializableDictionary<string, StoreBundle> StoreBundles = new SerializableDictionary<string, StoreBundle>();
        public SerializableDictionary<string, StoreBanner> StoreBanners = new SerializableDictionary<string, StoreBanner>();
        public SerializableDictionary<string, PictureSet> PictureSets = new SerializableDictionary<string, PictureSet>();
        public SerializableDictionary<string, StoreSection> StoreSections = new SerializableDictionary<string, StoreSection>();
        public SerializableDictionary<string, StoreCoverRibbon> StoreCoverRibbons = new SerializableDictionary<string, StoreCoverRibbon>();
        public SerializableDictionary<string, Soundtrack> SoundTracks = new SerializableDictionary<string, Soundtrack>();
        public SerializableDictionary<string, StoreOffer> StoreOffers = new SerializableDictionary<string, StoreOffer>();
        public SerializableDictionary<string, StringSets> StringSetsStorage = new SerializableDictionary<string, StringSets>();
        public SerializableDictionary<string, NetworkInfo> Networks = new SerializableDictionary<string, NetworkInfo>();
        public SerializableDictionary<string, ApplicationInfo> ApplicationSections = new SerializableDictionary<string, ApplicationInfo>();
        public SerializableDictionary<string, Background> GameBackgrounds = new SerializableDictionary<string, Background>();
        public SerializableDictionary<string, LocalizationLanguage> LocalizationFiles = new SerializableDictionary<string, LocalizationLanguage>();
        public SerializableDictionary<string, PackagesListContent> PackagesDirectoriesContent = new SerializableDictionary<string, PackagesListContent>();

        [XmlIgnore]
        public static Content Instance
        {
            get
            {
                // Loading is tried only while _instance is null. If loading leaves it null,
                // callers get null and the guarded getters fall back.
                if (_instance == null)
                    ContentLoader.Load();

                return _instance;
            }

            set { _instance = value; }
        }

        [XmlIgnore]
        public static Dictionary<string, PictureSet> Regular { get { return Instance != null ? Instance.PictureSets : new Dictionary<string, PictureSet>(); } }
        [XmlIgnore]
        public static Dictionary<string, StoreBundle> Bundles { get { return Instance != null ? Instance.StoreBundles : new Dictionary<string, StoreBundle>(); } }
        [XmlIgnore]
        public static SerializableDictionary<string, Background> Backgrounds { get { return Instance != null ? Instance.GameBackgrounds : new SerializableDictionary<string, Background>(); } }
        [XmlIgnore]
        public static SerializableDictionary<string, Soundtrack> Tracks { get { return Instance != null ? Instance.SoundTracks : new SerializableDictionary<string, Soundtrack>(); } }

        private static PictureSet imageOfTheDayPictureSet = null;

        /// <summary>
        /// Content counts as empty when no picture sets are loaded, even if other dictionaries have
        /// entries.
        /// </summary>
        [XmlIgnore]
        public static bool IsEmpty { get { return Instance == null || Instance.isEmpty; } }

        [XmlIgnore]
        public bool isEmpty
        {
            get
            {
                return PictureSets.Keys.Count == 0;
            }
        }

        public void AddPackagesDirectoryContentToInstance(PackagesListContent content)
        {
            // Keyed by the content's Name. A repeated name merges into the existing entry through
            // its Update.
            var nDirectory = content.Name;
            if(!PackagesDirectoriesContent.ContainsKey(nDirectory))
            {
                PackagesDirectoriesContent.Add(nDirectory, content);
            }else
            {
                PackagesDirectoriesContent[nDirectory].Update(content);
            }
        }

        public void AddSectionToInstance(StoreSection section)
        {
            if (!StoreSections.ContainsKey(section.SectionID))
            {
                StoreSections.Add(section.SectionID, section);
            }
            else
            {
                StoreSections[section.SectionID].Update(section);
            }
        }

        public static void AddSection(StoreSection section)
        {
            // Works on the singleton, not on a particular object, so it touches whatever Instance
            // currently is.
            Instance.AddSectionToInstance(section);
        }

        public void AddBundleToInstance(StoreBundle bundle)
        {
            if (!StoreBundles.ContainsKey(bundle.BundleID))
                StoreBundles.Add(bundle.BundleID, bundle);
            else
                StoreBundles[bundle.BundleID].Update(bundle);
        }

        public void AddTrackToInstance(Soundtrack Track)
        {
            if (!SoundTracks.ContainsKey(Track.TrackId))
                SoundTracks.Add(Track.TrackId, Track);
            else
                SoundTracks[Track.TrackId].Update(Track);
        }

        public void AddBackgroundToInstance(Background background)
        {
            // Backgrounds are keyed by Name, not FileName. Two entries with the same name merge
            // through Background.Update, which only takes a higher version.
            if (!GameBackgrounds.ContainsKey(background.Name))
                GameBackgrounds.Add(background.Name, background);
            else
                GameBackgrounds[background.Name].Update(background);
        }

        public void AddNetworkToInstance(NetworkInfo networkInfo)
        {
            if (!Networks.ContainsKey(networkInfo.NetworkName))
                Networks.Add(networkInfo.NetworkName, networkInfo);
            else
                Networks[networkInfo.NetworkName].Update(networkInfo);
        }

        public void AddLocalizationToInstance(LocalizationLanguage lan)
        {
            if(!LocalizationFiles.ContainsKey(lan.Name))
                LocalizationFiles.Add(lan.Name, lan);
            else
                LocalizationFiles[lan.Name].Update(lan);
        }

        public void AddStringSetToInstance(StringSets stringSet)
        {
            if (!StringSetsStorage.ContainsKey(stringSet.SetId))
                StringSetsStorage.Add(stringSet.SetId, stringSet);
            else
                StringSetsStorage[stringSet.SetId].Update(stringSet);
        }

        /// <summary>
        /// Removes the precompiled sections only when the store holds more sections than the
        /// precompiled list. That only happens once other sections have been added. For example,
        /// with 5 precompiled and 8 total, those 5 SectionIDs are removed and the list is cleared.
        /// With 5 total, nothing changes and the list is kept for a later call.
        /// </summary>
        public void RemovePreCompiledContentFromInstance()
        {
            if (precompiledStoreSectionStorage != null)
            {
                if (StoreSections.Values.Count > precompiledStoreSectionStorage.Count)
                {
                    if (precompiledStoreSectionStorage != null)
                        foreach (StoreSection storeSection in precompiledStoreSectionStorage)
                        {
                            StoreSections.Remove(storeSection.SectionID);
                        }
                    precompiledStoreSectionStorage.Clear();
                }
            }
        }

        //----- Bundles
        public void AddBundle(StoreBundle bundle)
        {
            // Although this is an instance method, it routes to the singleton rather than to this
            // object.
            Instance.AddBundleToInstance(bundle);
        }

        public static StoreBundle GetBundle(string bundleID)
        {
            if (Instance != null && !string.IsNullOrEmpty(bundleID) && Instance.StoreBundles.ContainsKey(bundleID))
                return Instance.StoreBundles[bundleID];

            return null;
        }

        /// <summary>
        /// A linear scan that returns the first bundle with a matching TradingItemID, in dictionary
        /// order.
        /// </summary>
        public static StoreBundle GetBundleByTradingItemID(string tradingItemID)
        {
            if (Instance != null && !string.IsNullOrEmpty(tradingItemID))
            {
                foreach (StoreBundle bundle in Instance.StoreBundles.Values)
                {
                    if (bundle.TradingItemID == tradingItemID)
                        return bundle;
                }
            }

            return null;
        }

        //----- Banners
        public void AddBannerToInstance(StoreBanner banner)
        {
            if (!StoreBanners.ContainsKey(banner.BannerID))
                StoreBanners.Add(banner.BannerID, banner);
            else
                StoreBanners[banner.BannerID].Update(banner);
        }

        public void AddBanner(StoreBanner banner)
        {
            Instance.AddBannerToInstance(banner);
        }

        public static StoreBanner GetBanner(string bannerID)
        {
            if (Instance != null && !string.IsNullOrEmpty(bannerID) && Instance.StoreBanners.ContainsKey(bannerID))
                return Instance.StoreBanners[bannerID];

            return null;
        }

        /// <summary>
        /// Compares the argument against each banner's ItemID, not its BannerID. It is true when
        /// any banner points at that item.
        /// </summary>
        public static bool IsItemIDBanner(string bannerID)
        {
            if (Instance != null && !string.IsNullOrEmpty(bannerID))
            {
                foreach (var pack in Instance.StoreBanners)
                {
                    if (pack.Value.ItemID == bannerID)
                        return true;
                }
            }

            return false;
        }

        //----- trading Items
        public void AddTradingItemToInstance(TradingItem tradingItem)
        {
            // Items that fail IsValid are dropped without a message and never replace or update an
            // existing entry.
            if (!tradingItem.IsValid)
                return;

            if (!TradingItems.ContainsKey(tradingItem.ItemID))
                TradingItems.Add(tradingItem.ItemID, tradingItem);
            else
                TradingItems[tradingItem.ItemID].Update(tradingItem);
        }

        /// <summary>
        /// Applications are keyed by PackageName.
        /// </summary>
        public void AddApplicationToInstance(ApplicationInfo info)
        {
            if (!ApplicationSections.ContainsKey(info.PackageName))
            {
                ApplicationSections.Add(info.PackageName, info);
            }
            else
            {
                ApplicationSections[info.PackageName].Update(info);
            }
        }

        public static TradingItem GetTradingItemByItemID(string itemID)
        {
            if (Instance != null && !string.IsNullOrEmpty(itemID) && Instance.TradingItems.ContainsKey(itemID))
                return Instance.TradingItems[itemID];

            return null;
        }

        public static bool HasTradingItem(string itemID)
        {
            if (Instance != null && !string.IsNullOrEmpty(itemID) && Instance.TradingItems.ContainsKey(itemID))
                return true;

            return false;
        }

        public void AddRibbonToInstance(StoreCoverRibbon ribbon)
        {
            if (!StoreCoverRibbons.ContainsKey(ribbon.RibbonID))
                StoreCoverRibbons.Add(ribbon.RibbonID, ribbon);
            else
                StoreCoverRibbons[ribbon.RibbonID].Update(ribbon);
        }

        public static NetworkInfo GetNetwork(string NetworkName)
        {
            if (Instance != null && !string.IsNullOrEmpty(NetworkName) && Instance.Networks.ContainsKey(NetworkName))
                return Instance.Networks[NetworkName];

            return null;
        }

        public static StoreOffer GetStoreOffer(string alias)
        {
            if (Instance != null && !string.IsNullOrEmpty(alias) && Instance.StoreOffers.ContainsKey(alias))
                return Instance.StoreOffers[alias];

            return null;
        }

        public void AddStoreOfferToInstance(StoreOffer storeOffer)
        {
            if (!StoreOffers.ContainsKey(storeOffer.Alias))
                StoreOffers.Add(storeOffer.Alias, storeOffer);
            else
                StoreOffers[storeOffer.Alias].Update(storeOffer);
        }

        public static void AddBackground(Background background)
        {
            if (Instance != null) Instance.AddBackgroundToInstance(background);
        }

        public static StoreCoverRibbon GetStoreCoverRibbon(string ribbonID)
        {
            if (Instance != null && !string.IsNullOrEmpty(ribbonID) && Instance.StoreCoverRibbons.ContainsKey(ribbonID))
                return Instance.StoreCoverRibbons[ribbonID];

            return null;
        }

        /// <summary>
        /// Unlike the other merges, an existing set changes only when the incoming Version is
        /// strictly higher. In that case Update runs first, then UpdatePictures. An equal or lower
        /// version is ignored.
        /// </summary>
        public void AddPictureSetToInstance(PictureSet pictureSet)
        {
            if (!PictureSets.ContainsKey(pictureSet.Alias))
            {
                PictureSets.Add(pictureSet.Alias, pictureSet);
            }
            else if (PictureSets[pictureSet.Alias].Version < pictureSet.Version)
            {
                PictureSets[pictureSet.Alias].Update(pictureSet);
                PictureSets[pictureSet.Alias].UpdatePictures(pictureSet);
            }
        }

        public static void AddPrepackagedPictureSet(PictureSet pictureSet)
        {
            if (Instance != null)
                Instance.AddPictureSetToInstance(pictureSet);
        }

        /// <summary>
        /// Looks in PictureSets first, then Completed, Started, MyImages and SocialPictureSet by
        /// alias, and returns null if none match. It reads Instance.PictureSets directly, without
        /// the null check the other getters have.
        /// </summary>
        public static PictureSet GetPictureSet(string alias)
        {
            if (string.IsNullOrEmpty(alias))
            {
                return null;
            }

            return Instance.PictureSets.ContainsKey(alias) ? Instance.PictureSets[alias] :
                Completed != null && alias == Completed.Alias ? Completed :
                Started != null && alias == Started.Alias ? Started :
                MyImages != null && alias == MyImages.Alias ? MyImages :
                SocialPictureSet != null && alias == SocialPictureSet.Alias ? SocialPictureSet : null;
        }

        /// <summary>
        /// The alias is passed on to the set as well, so the set can resolve the index within that
        /// alias.
        /// </summary>
        public static Picture GetPictureByAliasAndIndex(string alias, int index)
        {
            if (Instance == null)
                return null;

            PictureSet pack = GetPictureSet(alias);
            return pack == null ? null : pack.GetPictureByAliasAndIndex(alias, index);
        }

        /// <summary>
        /// Returns only an available set; GetPictureSetByProductIDForOffer below skips the
        /// Availability check. Both return the first match in dictionary order.
        /// </summary>
        public static PictureSet GetPictureSetByProductID(string productID)
        {
            foreach (PictureSet pack in Regular.Values)
            {
                if (pack.ProductID == productID && pack.Availability)
                    return pack;
            }

            return null;
        }

        public static PictureSet GetPictureSetByProductIDForOffer(string productID)
        {
            foreach (PictureSet pack in Regular.Values)
            {
                if (pack.ProductID == productID)
                    return pack;
            }

            return null;
        }

        /// <summary>
        /// Collects every banner whose CanIntercept accepts the item. If the query throws, the
        /// exception is swallowed and the empty list is returned.
        /// </summary>
        public static List<StoreBanner> GetInterceptorsFor(string itemID)
        {
            if (Instance == null)
                return new List<StoreBanner>();

            List<StoreBanner> banners = new List<StoreBanner>();

            try
            {
                banners = Instance.StoreBanners.Where(kvp => kvp.Value.CanIntercept(itemID)).Select(kvp => kvp.Value).ToList();
            }
            catch (Exception) { }

            return banners;
        }

        /// <summary>
        /// Downloads one picture file again. The path is treated as a cover when "cover" appears
        /// anywhere in it, directory names included, regardless of case. Otherwise the texture is
        /// downloaded. No completion callback is passed.
        /// </summary>
        public static void ReloadPicture(string picturePath)
        {
            Picture updatedPicture = getPictureFromPicturePath(picturePath);
            if (updatedPicture == null) return;
            bool isCover = picturePath.ToLower().Contains("cover");

            if (isCover)
                MonoDownloader.Instance.StartDownload(updatedPicture.ExternalCoverPath, updatedPicture.CoverPath, null);
            else
                MonoDownloader.Instance.StartDownload(updatedPicture.ExternalTexturePath, updatedPicture.TexturePath, null);
        }

        /// <summary>
        /// Reads the set alias and a one-based picture number from the file name. For example,
        /// "abc_3.png" gives "abc" and index 2, and "abc_3_cover" also gives "abc" and 2, since
        /// later parts are ignored. A name without "_", or with a non-numeric second part, yields
        /// null.
        /// </summary>
        private static Picture getPictureFromPicturePath(string picturePath)
        {
            if (string.IsNullOrEmpty(picturePath))
                return null;

            var file = Path.GetFileNameWithoutExtension(picturePath);
            var splittedFile = file.Split('_');
            if (splittedFile.Length < 2)
                return null;

            string packCode = file.Split('_')[0];
            string imageIndex = file.Split('_')[1];
            int imageNumber;
            if (int.TryParse(imageIndex, out imageNumber))
                return GetPictureByAliasAndIndex(packCode, imageNumber - 1);

            return null;
        }

        /// <summary>
        /// Matches offers through their TradingItem's ItemID and skips offers without one. Any
        /// exception is swallowed and the list returned empty.
        /// </summary>
        public static List<StoreOffer> GetOffersFor(string itemID)
        {
            if (Instance == null)
                return new List<StoreOffer>();

            List<StoreOffer> offers = new List<StoreOffer>();

            try
            {
                offers = Instance.StoreOffers.Where(kvp => kvp.Value.TradingItem != null && kvp.Value.TradingItem.ItemID == itemID).Select(kvp => kvp.Value).ToList();
            }
            catch (Exception) { }

            return offers;
        }

        public static PictureSet ImageOfTheDayPictureSet
        {
            get
            {
                // The cached set is reused while its date frame is active, and its status is not
                // checked again on this path.
                if (imageOfTheDayPictureSet != null && imageOfTheDayPictureSet.DateFrame.IsActive)
                {
                    return imageOfTheDayPictureSet;
                }

                foreach (PictureSet pack in Regular.Values)
                {
                    // Each candidate's status is refreshed before it is tested. A set needs more
                    // than one picture and a real end date, so an open-ended frame (EndDate =
                    // MaxValue) never qualifies. When nothing matches, null is returned but the
                    // old cache is kept.
                    if (!pack.IsImageOfTheDay)
                        continue;

                    pack.UpdateStatus();

                    bool contains = pack.IsImageOfTheDay &&
                        pack.Status == PictureSetStatus.AVAILABLE &&
                        pack.ShouldBeDisplayed &&
                        pack.DateFrame.IsActive &&
                        pack.Pictures.Length > 1 &&
                        pack.DateFrame.EndDate != DateTime.MaxValue;

                    if (contains)
                    {
                        imageOfTheDayPictureSet = pack;
                        return pack;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Iterates over a copy of the values, and each set's status is refreshed before the
        /// predicate runs, so the predicate sees the current status. Each matching set has its
        /// DateCreation overwritten with its DateFrame start. The result is keyed by alias, in
        /// dictionary order.
        /// </summary>
        public static OrderedMap<string, PictureSet> GetPackagesByPredicate(Predicate<PictureSet> predicate)
        {
            OrderedMap<string, PictureSet> result = new OrderedMap<string, PictureSet>();
            List<PictureSet> packs = Regular.Values.ToList();
            for (int i = 0; i < packs.Count; i++)
            {
                PictureSet pack = packs[i];
                pack.UpdateStatus();
                if (predicate.Invoke(pack))
                {
                    pack.DateCreation = pack.DateFrame.StartDate;
                    result.Add(pack.Alias, pack);
                }
            }

            return result;
        }

        public static PictureSet GetActivePictureSet()
        {
            // Resolves through GetPictureSet, so the last played alias may also be one of the
            // static special sets.
            return Instance == null ? null : Content.GetPictureSet(GameState.LastPictureSetAlias);
        }

        public static bool IsSetRegular(string key)
        {
            // Checks only the PictureSets dictionary, while HasSetStatus below also finds the
            // special sets.
            return Instance == null ? false : Regular.ContainsKey(key);
        }

        public static bool HasSetStatus(string key, PictureSetStatus status)
        {
            PictureSet set = Instance == null ? null : Content.GetPictureSet(key);
            return set != null && set.Status == status;
        }

        /// <summary>
        /// The image index is zero-based and must be below the set's picture count. Unknown codes
        /// and indexes past the end are ignored. Only the given difficulty is reset to DEFAULT.
        /// </summary>
        public void ResetPictureStatus(string packageCode, int image, int difficulty)
        {
            if (PictureSets.ContainsKey(packageCode) && image < PictureSets[packageCode].Pictures.Length)
            {
                this.PictureSets[packageCode].Pictures[image].SetStatus(difficulty, false, PictureStatusState.DEFAULT);
            }
        }
    }
}
