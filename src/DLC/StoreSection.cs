/*
 * Models a store section: a named, ordered group of content ids whose ContentType decides whether
 * they resolve to banners or picture sets through Content. Sections come from JSON or XML, sort by
 * descending OrderPriority and then by name via CompareTo, and take strictly newer versions
 * through Update. GetActiveBanners filters the resolved banners down to those the store should
 * show.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SimpleJSON;
using SmartLocalization;

namespace DLC {
    
    public class StoreSection : IComparable
    {
        // Properties, init on local server

        public string SectionID = string.Empty;

        public string Name    = string.Empty;

		public string LocalizationNameId = string.Empty;
        
        // Properties, to be restored from manifest

        public int    Version   = 0;

        public int    OrderPriority = 0;

        public StoreSectionContentType ContentType;

        [XmlAttribute]
        public bool   AlwaysShowInFilter = false;

        [XmlArray("Content")]
        [XmlArrayItem("ContentItem")]
        public string[] ContentIDs;
        
        public StoreSection() { }

        public StoreSection(JSONNode node)
        {
            Version    = node["version"].AsInt;
            LocalizationNameId = node["translation_name_id"];
            SectionID     = node["section_id"];
            Name      = node["name"];
            OrderPriority   = node["order"].AsInt;
            AlwaysShowInFilter = node["ignore_filters"].AsBool;
            ContentType     = (StoreSectionContentType)Enum.Parse(typeof(StoreSectionContentType), node["content_type"]);

			JSONArray jsonItems = node["items"] as JSONArray;            

            // The node must carry an items array; without one jsonItems is null and reading Count
            // throws.
            ContentIDs = new string[jsonItems.Count];
            int idIndex = 0;
            foreach (JSONNode id in jsonItems)
            {
                ContentIDs[idIndex ++] = id;
            }
        }

        /// <summary>
        /// Falls back to the raw Name when the localization lookup for LocalizationNameId returns
        /// null or empty.
        /// </summary>
        public string TranslatedSectionName
        {
            get
            {
                var translatedName = LanguageManager.Instance.GetTextValue(LocalizationNameId);
                return string.IsNullOrEmpty(translatedName) ? Name : translatedName;
            }
        }

		[XmlIgnore]
		public string ComparableName
		{
			get
			{
				// Maps a null Name to empty so CompareTo never calls a method on null.
				return string.IsNullOrEmpty(Name) ? string.Empty : Name;
			}
		}
        
        [XmlIgnore]
        public List<StoreBanner> Banners
        {
            get
            {
                List<StoreBanner> result = new List<StoreBanner>();

                // Only banner-type sections resolve ids; other types return an empty list. Ids
                // with no banner are skipped, and each found banner is looked up twice.
                if (ContentType == StoreSectionContentType.BANNER || ContentType == StoreSectionContentType.BANNERS_SET)
                    foreach (string id in ContentIDs)
                    {
                        StoreBanner band = Content.GetBanner(id);
                        if (band != null)
                        {
                            result.Add (Content.GetBanner(id));
                        }
                    }

                return result;
            }
        }

        [XmlIgnore]
        public List<PictureSet> PictureSets
        {
            get
            {
                List<PictureSet> result = new List<PictureSet>();

                // Unlike Banners, no null check is made, so an unknown id adds whatever
                // GetPictureSet returns for it.
                if (ContentType == StoreSectionContentType.PICTURES)
                    foreach (string id in ContentIDs)
                    {
                        result.Add (Content.GetPictureSet(id));
                    }

                return result;
            }
        }

        [XmlIgnore]
        public string SectionUIObjectName
        {
            get
            {
                return "StoreSection " + SectionID;
            }
        }
        
        /// <summary>
        /// Higher OrderPriority sorts first because the comparison is negated: priorities 5 and 2
        /// give 5.CompareTo(2) = 1, returned as -1. Equal priorities fall back to ascending
        /// ComparableName. A null argument sorts before this section; a non-section throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            StoreSection otherSection = obj as StoreSection;
            if (otherSection != null)
            {
                int result = OrderPriority.CompareTo(otherSection.OrderPriority);
                if (result == 0) return ComparableName.CompareTo(otherSection.ComparableName);
                else return -result;
            }
            else throw new ArgumentException("Object is not a Section");
        }

        /// <summary>
        /// Takes every field from a strictly newer section; ContentIDs is shared by reference with
        /// it.
        /// </summary>
        public void Update(StoreSection section)
        {
            if (Version < section.Version)
            {                
                SectionID = section.SectionID;
                Name = section.Name;
                LocalizationNameId = section.LocalizationNameId;
                AlwaysShowInFilter = section.AlwaysShowInFilter;
                OrderPriority   = section.OrderPriority;
                ContentType     = section.ContentType;
                ContentIDs    = section.ContentIDs;
                
                Version = section.Version;
            }
        }
        /// <returns>Returns null if there is no banners to show</returns>
        public List<StoreBanner> GetActiveBanners()
        {
            // Keeps a banner when its ItemID is empty, or when ItemID is set and
            // isContentCanPucrchased returns true. The bundle lookup result is not used in the
            // decision.
            List<StoreBanner> returnBanners = new List<StoreBanner>();
            bool checkImageNullOrEmpty = false;
            bool checkImageNotNullOrEmpty = false;
            bool checkCanPucrchased = false;
            if (Banners != null)
            {              
                
                foreach (StoreBanner banner in Banners)
                {
                    checkImageNullOrEmpty = String.IsNullOrEmpty(banner.ItemID);
                    checkImageNotNullOrEmpty = !(String.IsNullOrEmpty(banner.ItemID));

                    StoreBundle bundle = Content.GetBundleByTradingItemID(banner.ItemID);
                    checkCanPucrchased = banner.isContentCanPucrchased();
                    if (checkImageNullOrEmpty || (checkImageNotNullOrEmpty && checkCanPucrchased))
                    {
                        returnBanners.Add(banner); 
                    }
 
                }
                return returnBanners;
            }
            else
            {
                return null;
            }
           
        }
    }
}
