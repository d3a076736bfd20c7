/*
 * Describes a store banner read from a JSON manifest entry or restored by XML: the item it sells,
 * its image and fullscreen image, layout and text styling, and the trading items it may intercept.
 * Image locations are localized by inserting the current language folder before the file name,
 * then rooted at the server prefix or the local storage folder. Trading items are looked up
 * through Content on each read rather than stored. Update adopts a strictly newer version and
 * raises UpdateCover.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using System.Xml.Serialization;

using DLC.Localization;

using UnityEngine;

namespace DLC
{
    public class StoreBanner
    {
        // Properties, to be restored from manifest

        public string BannerID    = string.Empty;

        public string ItemID      = string.Empty;

        public string ImageURL    = string.Empty;

        public string FullScreenURL = string.Empty;

        public bool   UpdateCover { get; set; }

        public string OpenUrl     = string.Empty;

        public string PackageAlias = string.Empty;

        public int    Version     = 0;

        public Vector2 Size = new Vector2(0, 0);

        public bool ShowText = false;

        public Vector2 TextPosition = new Vector2(0, 0);

        public Color32 TextColor = Color.clear ;

        public Vector2 TextFieldSize = new Vector2(0, 0);

        public int     FontSize = 0;

        [XmlArray("Intercepts")]
        [XmlArrayItem("Item")]
        public string[] InterceptsIDs = new string[0];

        public StoreBanner() { }

        /// <summary>
        /// Colour comes from a four-element color array read as red, green, blue and alpha floats.
        /// The text box comes from the text_position and text_size sub-objects, and font size from
        /// text_size.font.
        /// </summary>
        public StoreBanner(JSONNode node)
        {
            Version    = node["version"].AsInt;
            BannerID   = node["banner_id"];
            ItemID     = node["item_id"];
            ImageURL   = node["image_url"];
            OpenUrl    = node["open_url"];
            PackageAlias = node["package_alias"];
            Size       = new Vector2(node["width"].AsInt, node["height"].AsInt);
            ShowText   = node["show_text"].AsBool;
            TextPosition = new Vector2(node["text_position"]["left"].AsInt, node["text_position"]["bottom"].AsInt);
            TextColor =  new Color(node["color"][0].AsFloat, node["color"][1].AsFloat, node["color"][2].AsFloat,node["color"][3].AsFloat);
            TextFieldSize = new Vector2(node["text_size"]["width"].AsInt, node["text_size"]["height"].AsInt);
            FontSize   =  node["text_size"]["font"].AsInt;
            FullScreenURL = node["fullscreen_url"];

            // Without an intercepts array, InterceptsIDs keeps its empty default, so Intercepts
            // and CanIntercept work on an empty list.
            JSONArray jsonInterceprs = node["intercepts"] as JSONArray;
            if (jsonInterceprs != null)
            {
                InterceptsIDs = new string[jsonInterceprs.Count];
                int idIndex = 0;
                foreach (JSONNode id in jsonInterceprs)
                {
                    InterceptsIDs[idIndex ++] = id;
                }
            }
        }

        /// <summary>
        /// Inserts the current language folder before the last path segment: banners/promo/a.png
        /// with language en becomes the segments banners, promo, en and a.png joined by
        /// CombinePath. Any exception, such as a null url failing in Split, is logged and the
        /// ImageURL field is returned unlocalized.
        /// </summary>
        private string LocalizedImageUrl(string url)
        {
            try
            {
                string[] path = url.Split('/');
                string result = path[0];
                for (int i = 1; i < path.Length - 1; i++)
                {
                    result = FileUtils.CombinePath(result, path[i]);
                }
                return FileUtils.CombinePath(result, SmartLocalizationManager.CurrentLanguage, path[path.Length - 1]);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return ImageURL;
            }
        }

        /// <summary>
        /// Rebuilt on every read with one Content lookup per id, so it follows current Content data
        /// and is never cached.
        /// </summary>
        [XmlIgnore]
        public List<TradingItem> Intercepts
        {
            get {
                List<TradingItem> items = new List<TradingItem>();
                foreach (string bItem in InterceptsIDs)
                {
                    items.Add(Content.GetTradingItemByItemID(bItem));
                }
                return items; 
            }
        }

        /// <summary>
        /// TradingItem does not override Equals, so Contains compares references. The result is
        /// true only when the lookup for id yields the same object as one of the intercept lookups.
        /// </summary>
        public bool CanIntercept(string id)
        {
            TradingItem check = Content.GetTradingItemByItemID(id);
            return Intercepts.Contains(check);

        }
        [XmlIgnore]
        public string ServerImageURL
        {
            get { return URLManager.AddPrefix(LocalizedImageUrl(ImageURL)); }
        }

        [XmlIgnore]
        public string LocalImagePath
        {
            get { return FileUtils.CombinePath(Location.Local, LocalizedImageUrl(ImageURL)); }
        }

        [XmlIgnore]
        public string ServerFullscreenImageUrl
        {
            get { return URLManager.AddPrefix(LocalizedImageUrl(FullScreenURL)); }
        }

        [XmlIgnore]
        public string LocalFullscreenImagePath
        {
            get { return FileUtils.CombinePath(Location.Local, LocalizedImageUrl(FullScreenURL)); }
        }

        [XmlIgnore]
        public TradingItem TradingItem
        {
            get { return Content.GetTradingItemByItemID(ItemID); }
        }

        [XmlIgnore]
        public string Text
        {
            get
            {
				return ShowText ? TradingItem.LocalizedCost : string.Empty;
            }
        }

        /// <summary>
        /// Only a strictly newer Version is applied; equal or older banners are ignored. BannerID
        /// is kept. InterceptsIDs is assigned by reference, so both banners share the array.
        /// UpdateCover is raised to mark that the image data changed.
        /// </summary>
        public void Update(StoreBanner banner)
        {
            if (Version < banner.Version)
            {
                UpdateCover = true;
                ItemID = banner.ItemID;
                ImageURL = banner.ImageURL;
                PackageAlias = banner.PackageAlias;
                OpenUrl = banner.OpenUrl;
                Size = banner.Size;
                ShowText = banner.ShowText;
                TextPosition = banner.TextPosition;
                TextColor = banner.TextColor;
                TextFieldSize = banner.TextFieldSize;
                FontSize = banner.FontSize;
                InterceptsIDs = banner.InterceptsIDs;
                Version = banner.Version;
                FullScreenURL = banner.FullScreenURL;
            }
        }

        public bool isContentCanPucrchased() 
        {
            return false;
        }
    }
}
