/*
 * Turns a downloaded store description into a Content model. Parse reads the JSON once, and only
 * when its success flag is true does it run one section parser after another on the same model.
 * Nearly every parser follows one pattern: build an object per array element, merge it in through
 * the model's Add...ToInstance method, then remove stored entries whose keys were not in this
 * download, so each collection mirrors the server list. An exception stops the remaining parsers
 * but keeps changes already made. ParsePackageContentDirectoryList applies the same add-then-prune
 * rule to Content.Instance from a separate directory listing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using DLC.Scam;
using DLC.Localization;

namespace DLC.Marshalling
{
    public static class ContentStoreParser
    {
        /// <summary>
        /// Top-level field names of the downloaded JSON, each read by the parser of the same
        /// section.
        /// </summary>
        public const string APPLICATION_KEY = "Applications";
        public const string KEY_NEWS = "news";
        public const string KEY_FB_NEWS = "fb_update";
        public const string KEY_APP_VERSION_DEPRECATED = "app_version_deprecated";
        public const string KEY_SECTIONS = "sections";
        public const string KEY_TRADING_ITEMS = "trading_items";
        public const string KEY_BUNDLES = "bundles";
        public const string KEY_BANNERS = "banners";
        public const string KEY_LOCALIZATION = "Localization";
        public const string KEY_PICTURE_SETS = "picture_sets";
        public const string KEY_TRACKS = "soundtracks";
        public const string KEY_RIBBONS = "ribbons";
        public const string KEY_OFFERS = "offers";
        public const string KEY_DATE_FRAME = "timeframe";
        public const string KEY_VISIBILITY_DATE_FRAME = "visibility_timeframe";
        public const string KEY_FREE_DATE_FRAME = "free_timeframe";
        public const string KEY_SUPPRESS_STATUS_PAID = "suppress_paid_status";
        public const string KEY_HIDE_LOCKED = "hide_locked";
        public const string KEY_SHOW_LOCK_ICON = "show_lock_icon";
        public const string KEY_STRING_SETS = "string_sets";
        public const string KEY_NETWORKS = "networks";
        private const string KEY_LOADED_SUCCESS = "success";
        public const string KEY_BACKGROUNDS = "backgrounds";
        /// <summary>
        /// Matched as a substring of each entry's name in ParsePackageContentDirectoryList to find
        /// the directory whose contents are imported.
        /// </summary>
        public const string PACKAGES_DIRECTORIES_CONTENT_KEY = "/var/www/quavobex/dev/content/pictures/";
        private const string KEY_SPECIAL_EVENTS = "special_events";
        public const string KEY_SINGLE_PICTURE_COST = "single_picture_cost";


        /// <summary>
        /// Modifies the given model in place and returns it, unchanged when the success flag isn't
        /// true. A null model makes the first parser throw; that is caught, and a fresh Content is
        /// returned, so the result is never null.
        /// </summary>
        public static Content Parse(string jsonString, Content newContentModel)
        {
            try
            {
                JSONNode jsonNode = JSON.Parse(jsonString);

                if (isJsonLoadedSuccess(jsonNode))
                {
                    // Order matters: trading items are pruned before parsePictureSets adds the
                    // generated picture items, so those items survive; running the two the other
                    // way round would delete them again.
                    parseStoreSection(jsonNode, newContentModel);
                    parseStoreBanners(jsonNode, newContentModel);
                    parseTradingItems(jsonNode, newContentModel);
                    parseBundles(jsonNode, newContentModel);
                    parseOffers(jsonNode, newContentModel);
                    parseRibbons(jsonNode, newContentModel);
                    parsePictureSets(jsonNode, newContentModel);
                    parseTracks(jsonNode, newContentModel);
                    parseStringSets(jsonNode, newContentModel);
                    parseNetworks(jsonNode, newContentModel);
                    parseBackgrounds(jsonNode, newContentModel);
                    parseLocalization(jsonNode, newContentModel);
                    parseSpecialEvents(jsonNode);
                    updateAppVersionStatus(jsonNode, newContentModel);
                    parseApplicationItems(jsonNode, newContentModel);
                    parseNews(jsonNode);
                }
            }
            catch (Exception exception)
            {
                // A duplicate key in any array (Dictionary.Add throws) or an unreadable field ends
                // parsing at that section, while sections already parsed keep their updates.
                Debug.LogException(exception);
            }
            return newContentModel != null ? newContentModel : new Content();
        }

        /// <summary>
        /// Expects a top-level array of directory entries. For each entry whose name contains
        /// PACKAGES_DIRECTORIES_CONTENT_KEY, every child is merged into Content.Instance, and
        /// afterwards any stored directory not among those children is removed.
        /// </summary>
        public static void ParsePackageContentDirectoryList(string jsonString)
        {

            try
            {
                JSONArray node = JSON.Parse(jsonString).AsArray;
                foreach (JSONNode item in node)
                {
                    if (item["name"].ToString().Contains(PACKAGES_DIRECTORIES_CONTENT_KEY))
                    {
                        JSONArray packagesDirectoriesContentArray = item["contents"].AsArray;
                        // Holds only this listing's names and serves as the keep-set for the
                        // pruning below; a repeated name throws in Add, and the catch ends the
                        // whole import.
                        Dictionary<string, PackagesListContent> packagesContentDic = new Dictionary<string, PackagesListContent>();
                        foreach (JSONNode packagesDirectoriesContentNode in packagesDirectoriesContentArray)
                        {
                            PackagesListContent packagesListContent = new PackagesListContent(packagesDirectoriesContentNode);
                            packagesContentDic.Add(packagesListContent.Name, packagesListContent);
                            Content.Instance.AddPackagesDirectoryContentToInstance(packagesListContent);
                        }

                        // ToList takes a snapshot, so entries can be removed from the live
                        // dictionary while iterating without breaking enumeration.
                        Content.Instance.PackagesDirectoriesContent.ToList().ForEach(pair =>
                        {
                            if (!packagesContentDic.ContainsKey(pair.Key))
                            {
                                Content.Instance.PackagesDirectoriesContent.Remove(pair.Key);
                            }
                            
                        });

                    }
                }
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }



        /// <summary>
        /// Overwrites the model's deprecation flag on every successful refresh, so a later download
        /// can also clear it.
        /// </summary>
        private static void updateAppVersionStatus(JSONNode contentStoreModel, Content newContentModel)
        {
            bool jsonAppVersionUpdate = contentStoreModel[KEY_APP_VERSION_DEPRECATED].AsBool;
            newContentModel.AppVersionDeprecated = jsonAppVersionUpdate;
        }

        /// <summary>
        /// Gate for Parse: only a true success field lets any section be applied.
        /// </summary>
        internal static bool isJsonLoadedSuccess(JSONNode jsonNode)
        {
            return jsonNode[KEY_LOADED_SUCCESS].AsBool;
        }

        /// <summary>
        /// Shared pattern, by example: with stored sets A and B and a download listing B and C, B
        /// and C go through AddStringSetToInstance and A is removed. A present but empty array
        /// therefore clears every stored set.
        /// </summary>
        private static void parseStringSets(JSONNode contentStoreModel, Content newContentModel)
        {
            JSONArray jsonNode = contentStoreModel[KEY_STRING_SETS].AsArray;
            Dictionary<string, StringSets> loadedSets = new Dictionary<string, StringSets>();
            foreach (JSONNode jModel in jsonNode)
            {
                StringSets stringSet = new StringSets(jModel);
                loadedSets.Add(stringSet.SetId, stringSet);
                newContentModel.AddStringSetToInstance(stringSet);
            }
            // The copy is iterated because StringSetsStorage itself is modified inside the loop.
            var tempList = newContentModel.StringSetsStorage.ToList();
            foreach (var loadedSet in tempList)
            {
                if (!loadedSets.ContainsKey(loadedSet.Key))
                {
                    newContentModel.StringSetsStorage.Remove(loadedSet.Key);
                }
            }
        }

        /// <summary>
        /// Same add-then-prune pattern with TrackId as the key; stored tracks whose key is not
        /// among this download's TrackIds are removed from SoundTracks.
        /// </summary>
        private static void parseTracks(JSONNode contentStoreModel, Content newContentModel)
        {
            JSONArray jsonNode = contentStoreModel[KEY_TRACKS].AsArray;
            Dictionary<string, Soundtrack> loadedTracks = new Dictionary<string, Soundtrack>();
            foreach (JSONNode jModel in jsonNode)
            {
                Soundtrack soundtrack = new Soundtrack(jModel);
                loadedTracks.Add(soundtrack.TrackId, soundtrack);
                newContentModel.AddTrackToInstance(soundtrack);
            }
            var tempList = newContentModel.SoundTracks.ToList();
            foreach (var loadedTrack in tempList)
            {
                if (!loadedTracks.ContainsKey(loadedTrack.Key))
                {
                    newContentModel.SoundTracks.Remove(loadedTrack.Key);
                }
            }
        }

        /// <summary>
        /// Networks are matched by NetworkName, so an ad network drops out as soon as the server
        /// stops listing it.
        /// </summary>
        private static void parseNetworks(JSONNode contentStoreModel, Content newContentModel)
        {
            JSONArray jsonNode = contentStoreModel[KEY_NETWORKS].AsArray;
            Dictionary<string, NetworkInfo> loadedNetworks = new Dictionary<string, NetworkInfo>();
            foreach (JSONNode jModel in jsonNode)
            {
                NetworkInfo networkInfo = new NetworkInfo(jModel);
                loadedNetworks.Add(networkInfo.NetworkName, networkInfo);
                newContentModel.AddNetworkToInstance(networkInfo);
            }
            var tempList = newContentModel.Networks.ToList();
            foreach (var loadedNetwork in tempList)
            {
                if (!loadedNetworks.ContainsKey(loadedNetwork.Key))
                {
                    newContentModel.Networks.Remove(loadedNetwork.Key);
                }
            }

        }


        /// <summary>
        /// Reads the date under news.fb_update; a missing field or an unparsable date is swallowed
        /// here, so it can't abort Parse, which calls this last.
        /// </summary>
        private static void parseNews(JSONNode contentStoreModel)
        {
            try
            {
                JSONObject jsonNews = contentStoreModel[KEY_NEWS].AsObject;
                string updatedDate = (string)jsonNews[KEY_FB_NEWS];
                DateTime dateTime = DateTime.Parse(updatedDate);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Languages are keyed by Name, and stored localization entries the server no longer lists
        /// are removed.
        /// </summary>
        private static void parseLocalization(JSONNode contentStoreModel, Content newContentModel)
        {
            JSONArray jsonNode = contentStoreModel[KEY_LOCALIZATION].AsArray;
            Dictionary<string, LocalizationLanguage> loadedLocalizations = new Dictionary<string, LocalizationLanguage>();
            foreach (JSONNode jModel in jsonNode)
            {
                LocalizationLanguage localization = new LocalizationLanguage(jModel);
                loadedLocalizations.Add(localization.Name, localization);
                newContentModel.AddLocalizationToInstance(localization);
            }
            var tempList = newContentModel.LocalizationFiles.ToList();
            foreach (var loadedLocalisation in tempList)
            {
                if (!loadedLocalizations.ContainsKey(loadedLocalisation.Key))
                {
                    newContentModel.LocalizationFiles.Remove(loadedLocalisation.Key);
                }
            }
        }

        /// <summary>
        /// Backgrounds are keyed by Name and pruned from GameBackgrounds in the same way.
        /// </summary>
        private static void parseBackgrounds(JSONNode contentStoreModel, Content newContentModel)
        {
            JSONArray jsonNode = contentStoreModel[KEY_BACKGROUNDS].AsArray;
            Dictionary<string, Background> loadedBackgrounds = new Dictionary<string, Background>();
            foreach (JSONNode jModel in jsonNode)
            {
                Background background = new Background(jModel);
                loadedBackgrounds.Add(background.Name, background);
                newContentModel.AddBackgroundToInstance(background);
            }
            var tempList = newContentModel.GameBackgrounds.ToList();
            foreach (var loadedBackground in tempList)
            {
                if (!loadedBackgrounds.ContainsKey(loadedBackground.Key))
                {
                    newContentModel.GameBackgrounds.Remove(loadedBackground.Key);
                }
            }
        }
       
        /// <summary>
        /// Stores the downloaded single picture cost globally, merges the picture sets, then
        /// creates one trading item per picture for every TRADING set.
        /// </summary>
        private static void parsePictureSets(JSONNode contentStoreModel, Content newContentModel)
        {
            int singlePictureCost = contentStoreModel[KEY_SINGLE_PICTURE_COST].AsInt;
            Content.SetSinglePictureCost(singlePictureCost);
            JSONArray pictureSetNode = contentStoreModel[KEY_PICTURE_SETS].AsArray;
            Dictionary<string, PictureSet> loadedSets = new Dictionary<string, PictureSet>();
            foreach (JSONNode pSetModel in pictureSetNode)
            {
                PictureSet ps = new PictureSet(pSetModel);
                loadedSets.Add(ps.Alias, ps);
                newContentModel.AddPictureSetToInstance(ps);
            }

            foreach (var pictureSetPair in loadedSets)
            {
                PictureSet pictureSet = pictureSetPair.Value;
                // Only TRADING sets get per-picture items; other set types add none.
                if (pictureSet.PictureSetType == PictureSetType.TRADING)
                {
                    // Numbering runs from 1 up to Size inclusive, so a set with item id abc and
                    // Size 3 yields abc_1, abc_2 and abc_3; Size 0 or less yields nothing.
                    for (int i = 1; i <= pictureSet.Size; i++)
                    {
                        var pictureTradingItem = new TradingItem();
                        // ItemID and ProductID get the same generated string.
                        pictureTradingItem.ItemID = pictureTradingItem.ProductID = pictureSet._itemID + string.Format("_{0}", Convert.ToString(i));
                        pictureTradingItem.Version = pictureSet.Version;
                        // Available sets charge the downloaded single picture cost, the others the
                        // fixed Constants.FEATURE_PICTURE_COST.
                        pictureTradingItem.VirtualCost = pictureSet.Availability ? singlePictureCost : Constants.FEATURE_PICTURE_COST;
                        newContentModel.AddTradingItemToInstance(pictureTradingItem);
                    }
                }
            }

            // ContentLoader.Save runs here, in the middle of Parse; tracks, string sets, networks,
            // backgrounds, localization, app status and applications are parsed after it.
            ContentLoader.Save();
        }

        /// <summary>
        /// Ribbons are matched by RibbonID and pruned from StoreCoverRibbons.
        /// </summary>
        private static void parseRibbons(JSONNode contentStoreModel, Content newContentModel)
        {
            JSONArray ribbonsNode = contentStoreModel[KEY_RIBBONS].AsArray;
            Dictionary<string, StoreCoverRibbon> loadedRibbons = new Dictionary<string, StoreCoverRibbon>();
            foreach (JSONNode ribbonNode in ribbonsNode)
            {
                StoreCoverRibbon sRibbon = new StoreCoverRibbon(ribbonNode);
                loadedRibbons.Add(sRibbon.RibbonID, sRibbon);
                newContentModel.AddRibbonToInstance(sRibbon);
            }
            var ribbons = newContentModel.StoreCoverRibbons.ToList();
            foreach (var ribbon in ribbons)
            {
                if (!loadedRibbons.ContainsKey(ribbon.Key))
                {
                    newContentModel.StoreCoverRibbons.Remove(ribbon.Key);
                }
            }
        }

        /// <summary>
        /// Offers are matched by Alias, and unlisted ones are removed from StoreOffers.
        /// </summary>
        private static void parseOffers(JSONNode contentStoreModel, Content newContentModel)
        {
            JSONArray StoreOffersNode = contentStoreModel[KEY_OFFERS].AsArray;
            Dictionary<string, StoreOffer> loadedOffers = new Dictionary<string, StoreOffer>();
            foreach (JSONNode node in StoreOffersNode)
            {
                StoreOffer offer = new StoreOffer(node);
                loadedOffers.Add(offer.Alias, offer);
                newContentModel.AddStoreOfferToInstance(offer);
            }
            var offers = newContentModel.StoreOffers.ToList();
            foreach (var offer in offers)
            {
                if (!loadedOffers.ContainsKey(offer.Key))
                {
                    newContentModel.StoreOffers.Remove(offer.Key);
                }
            }
        }


        /// <summary>
        /// Bundles are matched by BundleID, and unlisted ones are removed from StoreBundles.
        /// </summary>
        private static void parseBundles(JSONNode contentStoreModel, Content newContentModel)
        {
            JSONArray storeBundlesNode = contentStoreModel[KEY_BUNDLES].AsArray;
            Dictionary<string, StoreBundle> loadedBundles = new Dictionary<string, StoreBundle>();
            foreach (JSONNode storeBundleNode in storeBundlesNode)
            {
                StoreBundle storeBundle = new StoreBundle(storeBundleNode);
                loadedBundles.Add(storeBundle.BundleID, storeBundle);
                newContentModel.AddBundleToInstance(storeBundle);
            }
            var bundles = newContentModel.StoreBundles.ToList();
            foreach (var bundle in bundles)
            {
                if (!loadedBundles.ContainsKey(bundle.Key))
                {
                    newContentModel.StoreBundles.Remove(bundle.Key);
                }
            }
        }

        /// <summary>
        /// First parser Parse runs; sections are matched by SectionID and pruned from
        /// StoreSections.
        /// </summary>
        private static void parseStoreSection(JSONNode contentStoreModel, Content newContentModel)
        {
            JSONArray sectionsNode = contentStoreModel[KEY_SECTIONS].AsArray;
            Dictionary<string, StoreSection> loadedSections = new Dictionary<string, StoreSection>();
            foreach (JSONNode sectionNode in sectionsNode)
            {
                StoreSection section = new StoreSection(sectionNode);
                loadedSections.Add(section.SectionID, section);
                newContentModel.AddSectionToInstance(section);
            }
            var sections = newContentModel.StoreSections.ToList();
            foreach (var section in sections)
            {
                if (!loadedSections.ContainsKey(section.Key))
                {
                    newContentModel.StoreSections.Remove(section.Key);
                }
            }
        }

        /// <summary>
        /// Rebuilds TradingItems by ItemID. The pruning also removes the generated picture items
        /// from the previous refresh, and parsePictureSets adds them back afterwards.
        /// </summary>
        private static void parseTradingItems(JSONNode contentStoreModel, Content newContentModel)
        {
            JSONArray tradingItemsNode = contentStoreModel[KEY_TRADING_ITEMS].AsArray;
            Dictionary<string, TradingItem> loadedTradingItems = new Dictionary<string, TradingItem>();
            foreach (JSONNode tradingItemNode in tradingItemsNode)
            {
                TradingItem tradingItem = new TradingItem(tradingItemNode);
                loadedTradingItems.Add(tradingItem.ItemID, tradingItem);
                newContentModel.AddTradingItemToInstance(tradingItem);
            }
            var tradingItems = newContentModel.TradingItems.ToList();
            foreach (var tradingItem in tradingItems)
            {
                if (!loadedTradingItems.ContainsKey(tradingItem.Key))
                {
                    newContentModel.TradingItems.Remove(tradingItem.Key);
                }
            }
        }


        /// <summary>
        /// Promoted applications are keyed by PackageName and stored in ApplicationSections;
        /// packages the server no longer lists are removed.
        /// </summary>
        private static void parseApplicationItems(JSONNode contentStoreModel, Content newContentModel)
        {
            JSONArray tradingItemsNode = contentStoreModel[APPLICATION_KEY].AsArray;
            Dictionary<string, ApplicationInfo> loadedTradingItems = new Dictionary<string, ApplicationInfo>();
            foreach (JSONNode tradingItemNode in tradingItemsNode)
            {
                ApplicationInfo tradingItem = new ApplicationInfo(tradingItemNode);
                loadedTradingItems.Add(tradingItem.PackageName, tradingItem);
                newContentModel.AddApplicationToInstance(tradingItem);
            }
            var tradingItems = newContentModel.ApplicationSections.ToList();
            foreach (var tradingItem in tradingItems)
            {
                if (!loadedTradingItems.ContainsKey(tradingItem.Key))
                {
                    newContentModel.ApplicationSections.Remove(tradingItem.Key);
                }
            }
        }
        /// <summary>
        /// Banners are matched by BannerID and pruned from StoreBanners.
        /// </summary>
        private static void parseStoreBanners(JSONNode contentStoreModel, Content newContentModel)
        {
            JSONArray storeBannerNode = contentStoreModel[KEY_BANNERS].AsArray;
            Dictionary<string, StoreBanner> loadedStoreBanners = new Dictionary<string, StoreBanner>();
            foreach (JSONNode storeBannerChildNode in storeBannerNode)
            {
                StoreBanner storeBanner = new StoreBanner(storeBannerChildNode);
                loadedStoreBanners.Add(storeBanner.BannerID, storeBanner);
                newContentModel.AddBannerToInstance(storeBanner);
            }
            var banners = newContentModel.StoreBanners.ToList();
            foreach (var banner in banners)
            {
                if (!loadedStoreBanners.ContainsKey(banner.Key))
                {
                    newContentModel.StoreBanners.Remove(banner.Key);
                }
            }
        }

        private static void parseSpecialEvents(JSONNode contentStoreModel)
        {
        }
    }
}
